/*
 * Moves one door of the player's current vehicle according to rows in ./scripts/moveDoors.ini,
 * driven by vehicle speed, headlight state or configured keys. Every tick and key handler looks up
 * the row for the current model hash through ReadSettings, splits it on commas and reads each
 * setting by a fixed column index. Door motion is animated by writing the door's Angle in loops
 * that Wait 20 ms per step and stop at a target angle, at a door state or at an iteration cap. The
 * handlers share state through fields: bOn picks Auto or Manual mode from number-pad keys,
 * PressKeyBrake sets itBreaks for the Auto tick, and bOpen links opening to closing inside
 * GetKeypress.
 */
using System;
using System.Globalization;
using GTA;
using GTA.Native;
using System.IO;

namespace Test
{
    /// <summary>
    /// Script subclass whose constructor wires all handlers. The ini file is read again on every
    /// event, so edits to it take effect on the next tick or key press without reloading the
    /// script.
    /// </summary>
    class EPM3 : Script
    {
        /// <summary>
        /// Row last returned by ReadSettings. Every handler overwrites it before use, so its value
        /// only holds within a single handler call.
        /// </summary>
        private string vehLine;
        /// <summary>
        /// Written only in the closing branch of GetKeypress. The other methods declare local
        /// variables named door that hide this field.
        /// </summary>
        public int door;
        /// <summary>
        /// Result of the most recent ReadSettings call: the matching row, or "NADA" when no row
        /// matched.
        /// </summary>
        public string keyValue;
        /// <summary>
        /// Set to "no" at the start of every ReadSettings call.
        /// </summary>
        public string lineValue;
        /// <summary>
        /// Line the ini reader is currently looking at inside ReadSettings.
        /// </summary>
        public string line;
        /// <summary>
        /// Last angle written by an opening loop, either the lights loop or the Auto loop.
        /// ChopShopExample_Tick writes it back to the door so the door holds its position when no
        /// brake action runs.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target angle for Auto opening, kept as text: column 13, or "200" when that column is at
        /// or below 0.0001.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Angle step per 20 ms, used for brake opening and for closing after a speed drop. It
        /// comes from column 21, or "200" when that column is near zero. It is refreshed only while
        /// speed is at or above the open speed, so the closing branch uses the value from the last
        /// such tick, or the initial "200" before any.
        /// </summary>
        public string brakeSpeed = "200";
        /// <summary>
        /// Set in GetKeypress after an opening when column 14 is "1". It makes the same call go on
        /// into the timed close, and that close clears it again.
        /// </summary>
        private Boolean bOpen = false;  
        /// <summary>
        /// Either "Auto" or "Manual", switched by NumPad0 and NumPad2. "Auto" enables
        /// ChopShopExample_Tick, and "Manual" enables key opening in GetKeypress.
        /// </summary>
        public string bOn = "Auto";
        /// <summary>
        /// Set or cleared together with brakePressed by PressKeyBrake on every tick for vehicles
        /// that have a column-10 row. Only itBreaks is read, by the Auto tick.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// Set true after a brake opening has applied the brake force. It is reset to false at the
        /// start of every brake check in ChopShopExample_Tick.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Value that column 1 must hold for the rows used by GetKeypress and the Auto tick.
        /// Because the door index is read from that same column, it is also the door that moves.
        /// </summary>
        public int doorNumb = 3; //Tür, welche gesteuert wird.


        /// <summary>
        /// Handlers on one event run in subscription order. ChopShopExample_Tick therefore reads
        /// itBreaks as PressKeyBrake left it on the previous tick. Both KeyDown handlers see every
        /// key press.
        /// </summary>
        public EPM3()
        {
            Tick += GetLightsOnOff_Tick;
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;

        }

        /*  Funktion reagiert auf Lichtzustand und öffnet/schliesst eine Tür.
         */
        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            // All work here needs the player to be in a vehicle. A tick outside a vehicle does
            // nothing.
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;

                #region Nach Einträgen in eine spezifische "Fahrzeug-Zeile" suchen
                // keyT 10 makes ReadSettings return the first row for this model hash whose column
                // 10 is "1". Rows without that flag are invisible to the lights, brake and
                // number-pad handlers.
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");  // den neuen "Key" oder Tag am Anfang im Fahrzeugtag suchen.
                #endregion

                #region Zeile spliten in einzele Variablen
                if (vehLine != "NADA")
                {
                    string[] completeEntry = vehLine.Split(',');
                    // Column 16 "1" switches on light control for this row. Column 9 "1" adds
                    // debug text on screen.
                    if (completeEntry[16] == "1")
                    {
                        if (v.LightsOn)                                                                              //Wenn "true" ist, dann Lichter an.                                                                               
                        {
                            if (completeEntry[9] == "1")
                            {
                                Game.DisplayText("LICHT: AN "); //DEBUG
                            }
                            // Column 1 holds the door index, which is cast to VehicleDoor.
                            // Convert.ToInt32 throws if the field is not an integer.
                            int door = Convert.ToInt32(completeEntry[1]);
                            float doorAngle = v.Door((VehicleDoor)door).Angle;                       //"doorAngle" speichert den aktuellen Öffnungswinkel der Tür x 
                            float currAngleX = doorAngle;
                            string lightsAngle = completeEntry[18];
                            // Opening only starts while the door is below the column 18 target.
                            // After the door reaches it, later ticks with the lights still on skip
                            // the loop.
                            if (currAngleX < float.Parse(lightsAngle, CultureInfo.InvariantCulture))                                  //"currAngleX" ist der Öffnungswinkel zu beginn des Skriptes.             
                            {                                                                       //Dies ist der Fall, wenn das ermittelte Flag gesetzt ist.
                                float debugCounterMax = 0;
                                // Example: the door is at 0, column 17 is "0.25" and column 18 is
                                // "1.0". The loop writes 0, 0.25, 0.5, 0.75 and then 1.0. At that
                                // point the read-back reaches the target and Open() is called,
                                // after five 20 ms steps.
                                while (v.Door((VehicleDoor)door).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                {
                                    Wait(20);
                                    keepRais = doorAngle;
                                    v.Door((VehicleDoor)door).Angle = doorAngle;
                                    doorAngle += float.Parse(completeEntry[17], CultureInfo.InvariantCulture);    //öffne die Türe.

                                    if (v.Door((VehicleDoor)door).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture)) //aktueller Öffnungswinkel  > als der Wert, in der *.ini
                                    {
                                        v.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                    // Hard stop: once the written value climbs to 250 the door is
                                    // forced fully open. This ends the loop even when the door
                                    // never reports the target angle.
                                    if (doorAngle >= 250)                           //falls der openToThis-Wert aus der *.ini nicht erreicht wird, den Winkel steigen lassen.
                                    {                                               //bei geschätzten 250 (kaputt), wird die Tür komplett geöffnet.
                                        v.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                    debugCounterMax++;
                                }
                            }
                        }
                        else
                        {
                            if (completeEntry[9] == "1")
                            {
                                Game.DisplayText("LICHT: AUS "); //DEBUG
                            }
                            // The lights-off branch runs on every tick while the lights are off. A
                            // closed door at angle 0 skips the loop at once.
                            int door = Convert.ToInt32(completeEntry[1]);
                            float closeAngle = v.Door((VehicleDoor)door).Angle;
                            float debugCounterMax = 0;
                            // Closes in steps of column 17. The loop ends when the door no longer
                            // reports itself open, or after 250 steps, which is at least 5 seconds
                            // of waiting. Both exits call Close().
                            while (v.Door((VehicleDoor)door).Angle > 0)
                            {
                                Wait(20);
                                v.Door((VehicleDoor)door).Angle = closeAngle;
                                closeAngle -= float.Parse(completeEntry[17], CultureInfo.InvariantCulture);
                                if (!v.Door((VehicleDoor)door).isOpen)
                                {
                                    v.Door((VehicleDoor)door).Close();
                                    break;
                                }
                                if (debugCounterMax >= 250)
                                {
                                    v.Door((VehicleDoor)door).Close();
                                    break;
                                }
                                debugCounterMax++;
                            }

                        }
                    }
                }
                #endregion
            }

        }

        #region Verzögerungsbremse mit Ausschaltung
        /* Diese beiden Funktionen setzen die Bremsmerker, die
         * im weiteren Verlauf überprüft werden.
         *
         */
        private void PressKeyBrake(object sender, EventArgs e)
        {
            // The flags only change for vehicles that have a column-10 row. In any other vehicle,
            // or on foot, they keep their last value.
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;

                #region Nach Einträgen in eine spezifische "Fahrzeug-Zeile" suchen
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                #endregion

                #region Zeile spliten in einzele Variablen
                if (vehLine != "NADA")
                {
                    string[] completeEntry = vehLine.Split(',');
                    // The MoveBackward game key is polled each tick, so the flags follow the key
                    // state with one tick of delay as seen by the Auto tick.
                    if (Game.isGameKeyPressed(GameKey.MoveBackward))
                    {
                        itBreaks = true;
                        brakePressed = true; //Merker für weitere Funktionen
                        if (completeEntry[9] == "1")
                        {
                            Game.DisplayText("Bremse: " + brakePressed); //DEBUG
                        }
                    }
                    else
                    {
                        itBreaks = false;
                        brakePressed = false;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Clears both brake flags when the key whose name is "Down" is handled, and shows debug
        /// text if column 9 is "1". It needs the same column-10 row as PressKeyBrake.
        /// </summary>
        private void ReleaseKeyBrake(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;


                #region Nach Einträgen in eine spezifische "Fahrzeug-Zeile" suchen
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                #endregion

                #region Zeile spliten in einzele Variablen
                if (vehLine != "NADA")
                {
                    string[] completeEntry = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (completeEntry[9] == "1")
                        {
                            Game.DisplayText("Bremse: " + brakePressed); //DEBUG
                        }
                    }
                }
                #endregion
            }

        }
        #endregion

        /*
         *  Funktion, welche keypresses mitbekommt, namentlich "NumPadX" wobei x die angegebene Zahl ist.
         *
         */
        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // NumPad0 and NumPad2 switch the mode for the whole script, in any vehicle or none.
            // NumPad8 shows information about the current vehicle.
            switch (e.Key)
            {
                case System.Windows.Forms.Keys.NumPad0:
                    bOn = "Auto";
                    // The mode text stays on screen for 15000 ms.
                    Game.DisplayText("EPM: AUTO", 15000);
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle vehicle = Player.Character.CurrentVehicle;

                        #region Nach Einträgen in eine spezifische "Fahrzeug-Zeile" suchen
                        // The extra line is shown only for a vehicle with a column-10 row whose
                        // column 9 is "1". In that case state is replaced by the mode text before
                        // display.
                        vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");                  // den neuen "Key" oder Tag am Anfang im Fahrzeugtag suchen.                              
                        var state = vehLine;
                        #endregion

                        #region Zeile spliten in einzele Variablen
                        if (vehLine != "NADA")
                        {

                            string[] completeEntry = vehLine.Split(',');
                            if (completeEntry[9] == "1")
                            {
                                state = bOn.ToString();
                                // The commas are replaced with ", " so that a long row wraps
                                // readably on screen.
                                Game.DisplayText("Speed: " + vehicle.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",",", "));
                            }
                        }
                        #endregion
                    }
                    break;
                case System.Windows.Forms.Keys.NumPad2:
                    Game.DisplayText("EPM: MANUAL", 15000);
                    bOn = "Manual";

                    break;
                case System.Windows.Forms.Keys.NumPad8:

                    if (Player.Character.isInVehicle())
                    {
                        Vehicle vehicle = Player.Character.CurrentVehicle;

                        #region Nach Einträgen in eine spezifische "Fahrzeug-Zeile" suchen
                        vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        var state = vehLine;                                                // den neuen "Key" oder Tag am Anfang im Fahrzeugtag suchen.                              
                        #endregion

                        #region Zeile spliten in einzele Variablen
                        if (vehLine != "NADA")
                        {

                            string[] completeEntry = vehLine.Split(',');
                            if (completeEntry[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + vehicle.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                // When debug is off, or when no row exists, NumPad8 shows the
                                // model hash as an integer. That is the text ReadSettings compares
                                // against column 0.
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);             //GIB MIR DAS HASH ALS INTEGER 
                            }
                        }
                        else
                        {
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);             //GIB MIR DAS HASH ALS INTEGER 
                        }
                        #endregion
                    }
                    break;
                // NumPad1 is caught but has no effect.
                case System.Windows.Forms.Keys.NumPad1:

                    break;
            }
        }

        /*
         *  Funktion, welche keypresses mitbekommt, namentlich den angegebenen Taste in der *.ini.
         *  Geöffnet und geschlossen wird in Abhängigkeit der x-Position der entsprechenden Tür in x.y.z
         */
        private void GetKeypress(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;


                #region Nach Einträgen in eine spezifische "Fahrzeug-Zeile" suchen
                // keyT 1 with doorNumb returns the first row for this model whose column 1 equals
                // "3". Rows for other doors are skipped.
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");            // den neuen "Key" oder Tag am Anfang im Fahrzeugtag suchen.                              
                #endregion

                #region Zeile spliten in einzele Variablen
                if (vehLine != "NADA")
                {
                    string[] completeEntry = vehLine.Split(',');                                    //eingelesene Zeile vollständig splitten
                    // Key control only applies when column 8 is "0" or "2" and column 6 is "1".
                    if ((completeEntry[8] == "0" || completeEntry[8] == "2") && completeEntry[6] == "1")    //falls "0" oder "2" und defaultOpen = 1, mache dies.
                    {
                        // The non-short-circuit | evaluates both sides. Keys work in Manual mode,
                        // or in Auto mode when column 19 is "1".
                        if (bOn == "Manual" | completeEntry[19] == "1") //wenn manuell, dann führe alles darunter aus.
                        {

                            // & binds tighter than |, so this reads key==col4 | (col14=="1" &
                            // key==col5). The column 4 key always opens. The column 5 key opens
                            // only when column 14 is "1". Key names are compared as
                            // Keys.ToString() text, for example "F5".
                            if (e.Key.ToString() == completeEntry[4] | completeEntry[14] == "1" & e.Key.ToString() == completeEntry[5]) //falls die Taste "[x] oeffnen, [y] schliessen"(in der INI) gedrückt wird.
                            {
                                int door = Convert.ToInt32(completeEntry[1]);                               //Tür Anzahl in int formatieren.
                                // The start value is the step from column 11, not the door's
                                // current angle. With a step of 0.1 the writes are 0.1, 0.2, 0.3
                                // and so on.
                                float currAngleX = float.Parse(completeEntry[11], CultureInfo.InvariantCulture);                          //currentAngle entspricht der Öffnungsgeschwindigkeit            

                                if (completeEntry[12] == "1")
                                {
                                    float debugCounterMax = 0;
                                    // Steps until the door reports fully open. A cap of 250 steps
                                    // forces Open(), so a door that never reports fully open still
                                    // ends the loop.
                                    while (v.Door((VehicleDoor)door).isFullyOpen == false)
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = currAngleX;
                                        currAngleX += float.Parse(completeEntry[11], CultureInfo.InvariantCulture);
                                        if (v.Door((VehicleDoor)door).isFullyOpen)
                                        {
                                            v.Door((VehicleDoor)door).Open();                   //für Ladeflächen in Pickups
                                            if (completeEntry[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        if (debugCounterMax >= 250)
                                        {
                                            v.Door((VehicleDoor)door).Open();                   //für Ladeflächen in Pickups
                                            if (completeEntry[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        debugCounterMax++;
                                    }
                                }
                                else
                                {
                                    v.Door((VehicleDoor)door).Open();                           //ohne if-Angaben einfach die Türe öffnen.
                                    if (completeEntry[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }
                            }
                            // Closing runs on the column 5 key, or whenever bOpen is set. With
                            // column 14 "1", one press of either key opens the door above and then
                            // closes it here in the same call.
                            if ((e.Key.ToString() == completeEntry[5]) | bOpen)
                            {
                                // This assigns the door field, not a local variable.
                                door = Convert.ToInt32(completeEntry[1]);                               //Tür Anzahl in int formatieren.

                                {
                                    // Here column 2 is the stop speed. In ChopShopExample_Tick,
                                    // column 2 is the open speed and column 3 the stop speed.
                                    float stopAtSpeed = float.Parse(completeEntry[2], CultureInfo.InvariantCulture);
                                    // When column 14 is "1" the speed check is skipped and the
                                    // door always closes after the delay.
                                    if (v.Speed <= stopAtSpeed | completeEntry[14] == "1")
                                    {
                                        if (completeEntry[14] == "1")
                                        {
                                            // Column 15 is a whole number of seconds: "3" gives
                                            // Wait(3000). int.Parse throws on text such as "1.5".
                                            // The handler does not return until the delay and the
                                            // close have finished.
                                            int delay = int.Parse(completeEntry[15]);
                                            delay = delay * 1000;
                                            Wait(delay);
                                        }
                                        if (completeEntry[12] == "1")
                                        {
                                            // Example: the door is at 0.5 and column 11 is "0.1".
                                            // The loop writes 0.5, 0.4, 0.3, 0.2 and 0.1, and at
                                            // 0.1 <= 0.1 calls Close(). There are at most 151
                                            // steps.
                                            float currAngleX = v.Door((VehicleDoor)door).Angle;
                                            float debugCounterMax = 0;
                                            while (debugCounterMax <= 150)
                                            {
                                                Wait(20);
                                                v.Door((VehicleDoor)door).Angle = currAngleX;
                                                currAngleX -= float.Parse(completeEntry[11], CultureInfo.InvariantCulture);
                                                if (v.Door((VehicleDoor)door).Angle <= float.Parse(completeEntry[11], CultureInfo.InvariantCulture))
                                                {
                                                    v.Door((VehicleDoor)door).Close();                   //für Ladeflächen in Pickups
                                                    if (completeEntry[14] == "1")
                                                    {
                                                        bOpen = false;
                                                    }
                                                    break;
                                                }
                                                debugCounterMax++;
                                            }
                                        }
                                        else
                                        {
                                            v.Door((VehicleDoor)door).Close();                           //ohne if-Angaben einfach die Türe schliessen.
                                            if (completeEntry[14] == "1")
                                            {
                                                bOpen = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                #endregion
            }

        }
        /* 
         *  Hauptbetriebsfunktion, öffnet/schliesst Türen, die sich unter x oder über y befinden.
         *  
         */
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            // Runs only in Auto mode. Switching to Manual with NumPad2 stops all speed-driven
            // motion.
            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle v = Player.Character.CurrentVehicle;

                    #region Nach Einträgen in eine spezifische "Fahrzeug-Zeile" suchen
                    // Same lookup as GetKeypress: the first row for this model whose column 1 is
                    // "3".
                    vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");              // den neuen "Key" oder Tag am Anfang im Fahrzeugtag suchen.                              
                    #endregion

                    #region Zeile spliten in einzele Variablen
                    if (vehLine != "NADA")
                    {
                        string[] completeEntry = vehLine.Split(',');                            //eingelesene Zeile (String) in Variablen zerspalten.
                        // Any matching row needs at least 22 fields, because this path indexes up
                        // to column 21. A short row throws IndexOutOfRangeException, and a
                        // non-numeric field makes float.Parse throw.
                        int door = Convert.ToInt32(completeEntry[1]);                           //2. Spalte(INT);Tür Anzahl (LÖSEN!!) 
                        float openSpeed = float.Parse(completeEntry[2], CultureInfo.InvariantCulture);                    //3. Spalte(STRING -> ZU FLOAT!!);Geschwindigkeit
                        float stopAtSpeed = float.Parse(completeEntry[3], CultureInfo.InvariantCulture);


                        #endregion

                        #region if-Angaben 
                        // Column 7 "1" enables all speed logic. With any other value this tick
                        // does nothing for the row.
                        if (completeEntry[7] == "1")                                            //4. Spalte(INT->ZU STRING!!);Bedingung ob oberhalb einer bestimmten Geschwindigkeit.
                        {
                            if (v.Speed >= openSpeed)                                       // falls die Geschwindigkeit höher als die in der ini angegebene Geschwindigkeit ist
                            {
                                #region Bedingte 0.0001 Zuweisung
                                // Example: column 13 "0" gives a target of "200", while "0.6" is
                                // used as it is. Unless the door reports an angle of 200, a target
                                // of "200" ends the loop through the 250-step cap, which calls
                                // Open().
                                if (float.Parse(completeEntry[13], CultureInfo.InvariantCulture) <= 0.0001)                 //neuer Einstiegswinkel (float (Spalte 13 in neuem file))
                                {
                                    oeffnWinkl = 200.ToString();                              
                                }                                                            
                                else
                                {
                                    oeffnWinkl = completeEntry[13];                                                                    
                                }

                                if (float.Parse(completeEntry[21], CultureInfo.InvariantCulture) <= 0.0001)                   //neuer Einstiegswinkel (float (Spalte 13 in neuem file))
                                {
                                    brakeSpeed = 200.ToString();
                                }
                                else
                                {
                                    brakeSpeed = completeEntry[21];
                                }
                                #endregion
                                // Opening continues from the current angle. A door already past
                                // the target skips the loop, and keepRais keeps its earlier value.
                                float currAngleX = v.Door((VehicleDoor)door).Angle;
                                if (completeEntry[12] == "1")
                                {
                                    float debugCounterMax = 0;
                                    // Example: the door is at 0.2, column 11 is "0.1" and the
                                    // target is "0.5". The loop writes 0.2, 0.3, 0.4 and 0.5, then
                                    // breaks, leaving keepRais at 0.5.
                                    while (v.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))  //NEU: Hier entscheidet sich, bis zu welchem Punkt die Türe geöffnet wird.
                                    {
                                        Wait(20);
                                        keepRais = currAngleX;
                                        v.Door((VehicleDoor)door).Angle = currAngleX;
                                        currAngleX += float.Parse(completeEntry[11], CultureInfo.InvariantCulture);                                    //Öffnungswerte lesen können

                                        if (v.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) //aktueller Öffnungswinkel  > als der Wert, in der *.ini
                                        {
                                            break;
                                        }
                                        if (debugCounterMax >= 250)
                                        {
                                            v.Door((VehicleDoor)door).Open();
                                            break;
                                        }
                                        debugCounterMax++;
                                    }
                                    brkHelp = false;                         
                                    // Braking needs itBreaks from the previous tick's
                                    // PressKeyBrake and column 8 "1" or "2". Column 8 "0" rows
                                    // never brake.
                                    if (itBreaks && (completeEntry[8] == "1" || completeEntry[8] == "2"))                  // Schliessen der Türen beim loslassen der "s" Taste.
                                    {
                                        float brakeAngle = v.Door((VehicleDoor)door).Angle;
                                        float debugCounterMax2 = 0;
                                        // Opens further in brakeSpeed steps until the door reports
                                        // fully open or 250 steps have passed. The loop also stops
                                        // once the angle reads above 359.
                                        while (v.Door((VehicleDoor)door).Angle <= 359)
                                        {
                                            Wait(20);
                                            v.Door((VehicleDoor)door).Angle = brakeAngle;                                 //bremsen (in 1. Modus) = Alte Geschwindigkeit - die angegebene in der ini.
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);                                      // funktionierender Brakestep...
                                            if (v.Door((VehicleDoor)door).isFullyOpen)
                                            {
                                                break;
                                            }
                                            if (debugCounterMax2 >= 250)
                                            {
                                                v.Door((VehicleDoor)door).Open();                   //für zu weit geöffnete Heck in Kombis
                                                break;
                                            }
                                            debugCounterMax2++;
                                        }
                                        // Column 20 is applied as a force along the vehicle's own
                                        // Y axis. This happens once per tick while braking, so
                                        // holding the key applies it again on every tick.
                                        float brakeForce = float.Parse(completeEntry[20], CultureInfo.InvariantCulture);                  //hier wird die *.ini "angeschaut".
                                        Vector3 force = new Vector3(0, brakeForce, 0);                      //hier
                                        v.ApplyForceRelative(force);                                        //wird die in der *.ini angegebene Bremskraft auf den Vector "force" angerechnet.
                                        brkHelp = true;                                          
                                        currAngleX = 0;
                                    }
                                    else
                                    {
                                        if (brkHelp == true)
                                        {
                                            float closeAngle = v.Door((VehicleDoor)door).Angle;
                                            float debugCounterMax2 = 0;
                                            while (v.Door((VehicleDoor)door).Angle > 0)
                                            {
                                                Wait(20);
                                                v.Door((VehicleDoor)door).Angle = closeAngle;                                 //bremsen (in 1. Modus) = Alte Geschwindigkeit - die angegebene in der ini.
                                                closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);                                      // funktionierender Brakestep...
                                                if (!v.Door((VehicleDoor)door).isOpen)
                                                {
                                                    break;
                                                }
                                                if (debugCounterMax2 >= 250)
                                                {
                                                    v.Door((VehicleDoor)door).Close();                   //für zu weit geöffnete Heck in Kombis
                                                    break;
                                                }
                                                debugCounterMax2++;
                                            }
                                            brkHelp = false;
                                        }
                                        // Writes back the last opening angle. Without this write
                                        // the door would keep no set angle while the vehicle
                                        // stands still.
                                        v.Door((VehicleDoor)door).Angle = keepRais; //hier wird die Türe auch im Stillstand geöffnet gelassen.
                                    }
                                }
                                else
                                {
                                    // When column 12 is not "1", there is no animation and the
                                    // door is set fully open on every tick above the open speed.
                                    v.Door((VehicleDoor)door).Open();                                   //ohne if-Angaben einfach die Türe öffnen.
                                }

                            }

                            else
                            {
                                // Below the open speed, rows with mode "1" or "2" close in
                                // brakeSpeed steps.
                                if (completeEntry[8] == "1" || completeEntry[8] == "2")
                                {
                                    float tempSlowDown = v.Door((VehicleDoor)door).Angle;
                                    float debugCounterMax2 = 0;
                                    // Three exits: the angle drops to 0.001 or below, the door no
                                    // longer reports open, or 350 steps have passed. Each exit
                                    // calls Close().
                                    while (v.Door((VehicleDoor)door).Angle > 0)                         //schliessen
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = tempSlowDown;
                                        tempSlowDown -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (v.Door((VehicleDoor)door).Angle <= 0.001)
                                        {
                                            v.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        if (v.Door((VehicleDoor)door).isOpen == false)              // Wenn die Türe schon ohne x = 0 das Ziel erreicht haben sollte, stoppe die Operation.
                                        {
                                            v.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        if (debugCounterMax2 >= 350)
                                        {
                                            v.Door((VehicleDoor)door).Close();                   //für zu weit geöffnete Heck in Kombis
                                            break;
                                        }
                                        debugCounterMax2++;
                                    }
                                }
                            }


                            // This check is separate from the branch above and uses column 3.
                            // Example: with an open speed of 10 and a stop speed of 5, at speed 3
                            // the closing loop above runs first and then this block runs in the
                            // same tick.
                            if (v.Speed <= stopAtSpeed)
                            {
                                // Mode "0" or "2" with animation steps the door shut by column 11,
                                // for at most 351 steps. It closes once the angle is at or below
                                // one step.
                                if ((completeEntry[8] == "0" || completeEntry[8] == "2") && completeEntry[12] == "1")                 //falls Spalte 9 = 0 ist, dann tue dies...
                                {
                                    float currAngleX = v.Door((VehicleDoor)door).Angle;
                                    float debugCounterMax2 = 0;
                                    while (debugCounterMax2 <= 350)
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = currAngleX;
                                        currAngleX -= float.Parse(completeEntry[11], CultureInfo.InvariantCulture);
                                        if (v.Door((VehicleDoor)door).Angle <= float.Parse(completeEntry[11], CultureInfo.InvariantCulture))
                                        {
                                            v.Door((VehicleDoor)door).Close();                                    //Tür schliessen
                                            break;
                                        }
                                        debugCounterMax2++;

                                    }

                                }
                                else
                                {
                                    // Without animation, or in mode "1", the door is closed at
                                    // once on every tick at or below the stop speed.
                                    v.Door((VehicleDoor)door).Close();                                                      //ohne if-Angaben einfach die Türe schliessen. (is in OpenandShut tatsächlich von Nöten!!)
                                }
                            }
                        }
                        #endregion
                    }
                }

            }
        }

        /// <summary>
        /// Returns the first non-comment row whose column 0 equals key and whose column keyT equals
        /// which1, or "NADA" if none does. keyValue and lineValue are reset on entry, so a failed
        /// lookup never returns an earlier row.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {            
            lineValue = "no";
            keyValue = "NADA";
            // The file is opened on every call, up to three times per tick plus once per key
            // press. FileMode.Open throws FileNotFoundException when the file is missing.
            using (FileStream fileStream = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    var found = false;
                
                    #region Einzelspalten einlesen und Ergebnis entscheiden
                    while ((line = reader.ReadLine()) != null && found == false)
                    {
                        // Rows starting with "#" are skipped. A row must have more than keyT
                        // fields, so with keyT 10 at least 11 fields are needed, or it is ignored.
                        if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                        {
                            string[] vehData = line.Split(',');
                            string colValue;
                            string verification;
                            // For keyT 10 the check is fixed to column 10 equal to "1", and which1
                            // is not used.
                            if (keyT == 10)
                            {
                                colValue = vehData[10];
                                verification = "1";
                            }
                            else
                            {
                                colValue = vehData[keyT];
                                verification = which1;
                            }

                            // Comparisons are exact, with no trimming: a field " 1" does not match
                            // "1". The key is the signed integer hash as text, which can start
                            // with "-".
                            if (vehData[0] == key && colValue == verification)
                            {
                                // The first matching row wins, and the loop stops there.
                                keyValue = line;
                                found = true;
                                reader.Close();
                                break;
                            }
                            else
                            {
                                keyValue = "NADA";
                                found = false;
                            }
                            
                        }
                    }
                    #endregion
                    reader.Close();
                }
            }

            
            // The "NADA" return value is the signal every caller tests before splitting the row.
            return keyValue;
        }
    }
}
