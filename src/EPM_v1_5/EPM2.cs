/*
 * Moves vehicle doors from per-model rows in ./scripts/moveDoors.ini and key names in
 * ./scripts/moveDoors.conf. Most handlers look up the player's current vehicle by model hash
 * through ReadSettings, split the matched comma-separated row and read fixed columns for door
 * index, speeds, key names, step size, target angles and mode flags. Tick handlers move doors by
 * speed, headlights, a brake key or a repeating sweep, or mirror one door onto another; key
 * handlers switch between Auto and Manual or move doors directly. Fields such as bOn, myKeyWatch,
 * itBreaks, keepRais and oeffnWinkl carry state between callbacks. Door motion runs as loops of
 * Wait calls, most capped by a step counter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Media;
using System.IO;
using GTA;
using GTA.Native;

//############################################################/
//-------------------------Doors-Script-------------------------/
//############################################################/

namespace EPM_v1_5
{
    /// <summary>
    /// The script host creates this class; all behaviour hangs off the Tick, KeyDown and KeyUp
    /// subscriptions made in the constructor, and the instance fields carry state from one callback
    /// to the next.
    /// </summary>
    class EPM2 : GTA.Script
    {
        /// <summary>
        /// Set when a door was opened with the auto-close flag (column 14) on; GetKeypress then
        /// runs its closing block for any key, not only the column 5 key, and clears the flag only
        /// when that close reaches the closed state.
        /// </summary>
        private bool bOpen = false;
        /// <summary>
        /// Holds the row last returned by ReadSettings, or "NADA" when none matched; every handler
        /// overwrites it before splitting, so between callbacks it reflects whichever handler ran
        /// last.
        /// </summary>
        private string vehLine;
        /// <summary>
        /// Only GetKeypress writes this field, in its closing block; the other handlers declare a
        /// local of the same name.
        /// </summary>
        public int door;
        /// <summary>
        /// keyValue, line and lineValue are scratch fields: ReadSettings builds its result in
        /// keyValue and sets lineValue to "no", and both readers store the text line currently
        /// being read in line.
        /// </summary>
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// Last angle written during an opening sweep by ChopShopExample_Tick, PlanePropeller_Tick
        /// or GetLightsOnOff_Tick; ChopShopExample_Tick writes it back to the door on each
        /// high-speed tick without braking, so whichever of those handlers wrote last decides that
        /// angle.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target angle as text: PlanePropeller_Tick sets it from column 25, ChopShopExample_Tick
        /// from column 13 or "200" when that column is about zero; each sets it just before its own
        /// loop reads it.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Per-step angle change, as text, for the braking swing and the return closes in
        /// ChopShopExample_Tick; it starts at "200" and is refreshed from column 21 only on ticks
        /// at or above MaxSpeed, so low-speed closes use the value from the last high-speed tick.
        /// </summary>
        public string brakeSpeed = "200";
        /// <summary>
        /// Key names from moveDoors.conf entries 1 to 11, compared as text with
        /// KeyEventArgs.Key.ToString(), so an entry must spell the key's enum name exactly, with no
        /// surrounding spaces.
        /// </summary>
        public string keyHash, keyAut, keyMan, keyRolL, keyRolR, keyPitD, keyPitU, keyLift, keySink, keyYawL, keyYawR;
        /// <summary>
        /// Switched between "Auto" and "Manual" by ChopShopExample_KeyDown; ChopShopExample_Tick
        /// moves doors only in "Auto", and GetKeypress acts in "Manual" unless column 19 is "1".
        /// </summary>
        public string bOn = "Auto";
        /// <summary>
        /// itBreaks and brakePressed are set together on each tick by PressKeyBrake from the brake
        /// game key; ChopShopExample_Tick reads itBreaks to decide on the braking swing.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// True after ChopShopExample_Tick has made its braking swing; the next high-speed tick
        /// without the brake key closes that swing by brakeSpeed steps and clears it.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Passed as text to ReadSettings together with column 1, so these lookups return only rows
        /// whose column 1 is exactly "2", and the later Convert.ToInt32(values[1]) == doorNumb
        /// checks hold for every row returned that way.
        /// </summary>
        public int doorNumb = 2;
        /// <summary>
        /// Key state handed from the elevator key handlers to MyKeyWatcher: 0 at start, 1 after the
        /// column 4 key goes down, 2 after the column 5 key, 3 after either is released; 0 and 3
        /// both hold the door at the rest angle.
        /// </summary>
        public int myKeyWatch = 0;
        public EPM2()
        {

            // Handlers on one event run in the order subscribed here, one after another as a
            // multicast delegate, so a Wait loop inside one delays those after it; most of them
            // read moveDoors.ini from disk on every tick the player is in a vehicle.
            Tick += new EventHandler(GetLightsOnOff_Tick);
            Tick += new EventHandler(PlanePropeller_Tick);
            Tick += new EventHandler(ChopShopExample_Tick);
            Tick += new EventHandler(PressKeyBrake);

            // PlaneTrigger handlers act only for rows whose column 23 is "1" and
            // PlaneElevatorTrigger handlers only for "2", so one row drives at most one of the two
            // pairs.
            KeyDown += new KeyEventHandler(PlaneTrigger_KeyDown);
            KeyUp += new KeyEventHandler(PlaneTrigger_KeyUp);
            KeyDown += new KeyEventHandler(PlaneElevatorTrigger_KeyDown);
            KeyUp += new KeyEventHandler(PlaneElevatorTrigger_KeyUp);
            KeyDown += new KeyEventHandler(ChopShopExample_KeyDown);
            KeyDown += new KeyEventHandler(GetKeypress);

            Tick += new EventHandler(GetSpecialDoors);

            Tick += new EventHandler(MyKeyWatcher);

            // The key names are read only here, so edits to moveDoors.conf take effect once the
            // script is loaded again; a missing file makes FileStream throw and stops
            // construction, and an absent entry yields an empty string, which no key name equals.
            keyHash = ReadConfig(1, @"./scripts/moveDoors.conf");
            keyAut = ReadConfig(2, @"./scripts/moveDoors.conf");
            keyMan = ReadConfig(3, @"./scripts/moveDoors.conf");
            keyRolL = ReadConfig(4, @"./scripts/moveDoors.conf");
            keyRolR = ReadConfig(5, @"./scripts/moveDoors.conf");
            keyPitD = ReadConfig(6, @"./scripts/moveDoors.conf");
            keyPitU = ReadConfig(7, @"./scripts/moveDoors.conf");
            keyLift = ReadConfig(8, @"./scripts/moveDoors.conf");
            keySink = ReadConfig(9, @"./scripts/moveDoors.conf");
            keyYawL = ReadConfig(10, @"./scripts/moveDoors.conf");
            keyYawR = ReadConfig(11, @"./scripts/moveDoors.conf");

        }

        /*############################################################/
        /-------------------------Funktionen-------------------------/
        /############################################################*/

        //Flughafentor                     
        private void PlaneTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            // For a type-1 row whose column 25 is "3", any key first snaps the door to the rest
            // angle in column 24; the column 4 key then sweeps it open from that angle by column
            // 11 per 20 ms step and closes it as soon as it reports fully open or after at most
            // 251 steps.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                // "NADA" is the not-found result of ReadSettings; any other value is the full text
                // of the first matching row.
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');
                    // Indexing up to values[25] needs a row of at least 26 comma-separated fields;
                    // ReadSettings only guarantees more than keyT fields, so a shorter row throws
                    // IndexOutOfRangeException here.
                    if (values[23] == "1" & values[25] == "3")
                    {
                        if (Convert.ToInt32(values[1]) == doorNumb)
                        {
                            int door = Convert.ToInt32(values[1]);

                            v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == values[4])
                            {
                                float openAngle = float.Parse(values[24], CultureInfo.InvariantCulture); // kann auch wegfallen... z.B. gerolltes Tor

                                // Column 12 "1" selects the stepped animation; any other value
                                // closes the door at once.
                                if (values[12] == "1")
                                {
                                    float timer = 0;
                                    // Example: rest angle 0 and step 0.1 write 0, 0.1, 0.2 and so
                                    // on, one step per 20 ms, so if the door never reports fully
                                    // open the 251-step cap ends the sweep at 25 and closes it.
                                    while (!v.Door((VehicleDoor)door).isFullyOpen)
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = openAngle;
                                        openAngle += float.Parse(values[11], CultureInfo.InvariantCulture);

                                        if (v.Door((VehicleDoor)door).isFullyOpen)
                                        {
                                            v.Door((VehicleDoor)door).Close();
                                            break;
                                        }

                                        if (timer >= 250)
                                        {
                                            v.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        timer++;
                                    }
                                }
                                else
                                {
                                    v.Door((VehicleDoor)door).Close();
                                }
                            }
                            else
                            {
                                v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }
                        
        private void PlaneTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            // Applies to every type-1 row whatever column 25 holds: the door is snapped to the
            // rest angle, and on release of the column 4 key with column 12 "1" closeAngle steps
            // down from the rest angle by column 11 while the door reads above it, ending at the
            // rest angle after 251 steps.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');
                    if (values[23] == "1")
                    {
                        if (Convert.ToInt32(values[1]) == doorNumb)
                        {
                            int door = Convert.ToInt32(values[1]);

                            v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == values[4])
                            {
                                float closeAngle = float.Parse(values[24], CultureInfo.InvariantCulture);

                                if (values[12] == "1")
                                {
                                    float timer = 0;
                                    while (v.Door((VehicleDoor)door).Angle > float.Parse(values[24], CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = closeAngle;
                                        closeAngle -= float.Parse(values[11], CultureInfo.InvariantCulture);
                                        if (timer >= 250)
                                        {
                                            v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);
                                            break;
                                        }
                                        timer++;
                                    }
                                }
                                else
                                {
                                    v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }
        private void PlaneElevatorTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            // Only records key state; the movement happens in MyKeyWatcher on later ticks. Every
            // key press first snaps the door to the rest angle, and keys other than those in
            // columns 4 and 5 close it.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');
                    if (values[23] == "2")
                    {
                        if (Convert.ToInt32(values[1]) == doorNumb)
                        {
                            int door = Convert.ToInt32(values[1]);

                            v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == values[4])
                            {
                                myKeyWatch = 1;
                            }
                            else if (e.Key.ToString() == values[5])
                            {
                                myKeyWatch = 2;
                            }
                            else
                            {
                                v.Door((VehicleDoor)door).Close();
                            }
                        }
                    }
                }
            }
        }
        private void PlaneElevatorTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing either key sets state 3, which MyKeyWatcher turns into holding the rest
            // angle; both checks run, so the same key in columns 4 and 5 still gives 3.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');
                    if (values[23] == "2")
                    {
                        if (Convert.ToInt32(values[1]) == doorNumb)
                        {
                            if (e.Key.ToString() == values[4])
                            {
                                myKeyWatch = 3;
                            }
                            if (e.Key.ToString() == values[5])
                            {
                                myKeyWatch = 3;
                            }
                        }
                    }
                }
            }
        }

        private void MyKeyWatcher(object sender, EventArgs e)
        {
            // Runs every tick for type-2 rows and acts on myKeyWatch; states 1 and 2 persist until
            // key up, so the sweep below starts again from the door's current angle on each tick
            // the key stays down.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');
                    if (values[23] == "2")
                    {
                        if (Convert.ToInt32(values[1]) == doorNumb)
                        {
                            int door = Convert.ToInt32(values[1]);

                            // States 0 and 3 set the door to column 24 on every tick while a
                            // type-2 row matches.
                            if (myKeyWatch == 0 | myKeyWatch == 3)
                            {
                                v.Door((VehicleDoor)door).Angle = float.Parse(values[24], CultureInfo.InvariantCulture);
                            }
                            if (myKeyWatch == 1)
                            {
                                if (values[12] == "1")
                                {
                                    // Opening starts from the current angle and adds column 11
                                    // every 20 ms; the angle is written after the exit checks, so
                                    // the step that finds it fully open or the 251st step ends
                                    // with Open() instead, and the loop also ends once the door
                                    // reads above 300.
                                    float openAngle = v.Door((VehicleDoor)door).Angle;
                                    float timer = 0;
                                    while (v.Door((VehicleDoor)door).Angle <= 300)
                                    {
                                        Wait(20);
                                        openAngle += float.Parse(values[11], CultureInfo.InvariantCulture);
                                        if (v.Door((VehicleDoor)door).isFullyOpen)
                                        {
                                            v.Door((VehicleDoor)door).Open();
                                            break;
                                        }
                                        if (timer >= 250)
                                        {
                                            v.Door((VehicleDoor)door).Open();
                                            break;
                                        }
                                        v.Door((VehicleDoor)door).Angle = openAngle;
                                        timer++;
                                    }
                                }
                                else
                                {
                                    v.Door((VehicleDoor)door).Open();
                                }
                            }
                            if (myKeyWatch == 2)
                            {
                                // Closing subtracts column 11 from the current angle every 20 ms
                                // until the door no longer reports open or after 251 steps, both
                                // ending in Close(); this state has no branch on column 12.
                                float closeAngle = v.Door((VehicleDoor)door).Angle;
                                float timer = 0;
                                while (v.Door((VehicleDoor)door).Angle <= 300)
                                {
                                    Wait(20);
                                    closeAngle -= float.Parse(values[11], CultureInfo.InvariantCulture);
                                    if (!v.Door((VehicleDoor)door).isOpen)
                                    {
                                        v.Door((VehicleDoor)door).Close();
                                        break;
                                    }
                                    if (timer >= 250)
                                    {
                                        v.Door((VehicleDoor)door).Close();
                                        break;
                                    }
                                    v.Door((VehicleDoor)door).Angle = closeAngle;
                                    timer++;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Rudder Propeller
        private void PlanePropeller_Tick(object sender, EventArgs e)
        {
            // For type-3 rows, each tick sweeps the door from 0 up to the column 25 angle in
            // column 11 steps, one frame per step through Wait(0), and the next tick starts the
            // sweep from 0 again.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');

                    // The door index is parsed before the type check, so column 1 must hold an
                    // integer for every matched row, not only type 3, or Convert.ToInt32 throws.
                    int door = Convert.ToInt32(values[1]);
                    if (values[23] == "3")
                    {
                        oeffnWinkl = values[25];
                        float openAngle = 0;
                        float timer = 0;

                        // Example: step 30 and target 360 write 0, 30 up to 360, thirteen frames,
                        // if the door reads back what was written; the >= check then ends the
                        // sweep. A step of 0 or less never reaches the target and stops after 251
                        // frames.
                        while (v.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                        {
                            Wait(0);
                            keepRais = openAngle;
                            v.Door((VehicleDoor)door).Angle = openAngle;
                            openAngle += float.Parse(values[11], CultureInfo.InvariantCulture);
                            if (v.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                            {
                                break;
                            }
                            if (timer >= 250)
                            {
                                break;
                            }
                            timer++;
                        }
                    }
                }
            }
        }     

        //Special Doors
        private void GetSpecialDoors(object sender, EventArgs e)
        {            
            // While column 22 is "1", the angle of the door in column 1 is copied onto the door in
            // column 2 on every tick, both while entering a vehicle and while seated, so the
            // second door follows the first.
            if ((Player.Character.isGettingIntoAVehicle))
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');

                    if (values[22] == "1")
                    {
                        int door1 = Convert.ToInt32(values[1]);
                        // Column 2 is read here as a door index, whereas ChopShopExample_Tick and
                        // GetKeypress parse the same column as MaxSpeed.
                        int door2 = Convert.ToInt32(values[2]);
                        v.Door((VehicleDoor)door2).Angle = v.Door((VehicleDoor)door1).Angle;
                    }

                }
            }
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');
                    // Unlike the entering branch, both indices are parsed before the column 22
                    // test, so they must be integers for any matched row.
                    int door1 = Convert.ToInt32(values[1]);
                    int door2 = Convert.ToInt32(values[2]);

                    if (values[22] == "1")
                    {
                        v.Door((VehicleDoor)door2).Angle = v.Door((VehicleDoor)door1).Angle;
                    }
                }               
            }
        }
        //Airplane Door/Ramp L/R Pitch/Lift
        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            // Uses the column 10 lookup, so it takes the first row for this model whose column 10
            // is "1", whatever column 1 holds. With column 16 "1" the door follows the headlights:
            // lights on raise it toward the column 18 angle in column 17 steps, lights off lower
            // it toward 0.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');                  
                    if (values[16] == "1")
                    {
                        if (v.LightsOn == true)
                        {

                            // Column 9 "1" shows a debug text on each tick this branch runs.
                            if (values[9] == "1")
                            {
                                GTA.Game.DisplayText("LICHT: AN ");
                            }
                            int door = Convert.ToInt32(values[1]);
                            float openAngle = v.Door((VehicleDoor)door).Angle;
                            string lightsAngle = values[18];
                            // Opening runs only from below the column 18 angle and stops with
                            // Open() when the door reaches it or when openAngle reaches 250.
                            // Example: start 0, step 10, target 60 writes 0 to 60 in seven 20 ms
                            // steps if the door reads back what was written.
                            if (openAngle < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                float timer = 0;
                                while (v.Door((VehicleDoor)door).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                {
                                    Wait(20);
                                    keepRais = openAngle;
                                    v.Door((VehicleDoor)door).Angle = openAngle;
                                    openAngle += float.Parse(values[17], CultureInfo.InvariantCulture);
                                    if (v.Door((VehicleDoor)door).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        v.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                    if (openAngle >= 250)
                                    {
                                        v.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                    timer++;
                                }
                            }
                        }
                        else
                        {
                            if (values[9] == "1")
                            {
                                GTA.Game.DisplayText("LICHT: AUS ");
                            }

                            // With lights off the door steps down from its current angle on each
                            // tick it reads above 0, ending with Close() once it no longer reports
                            // open or after 251 steps; a door already at 0 skips the loop.
                            int door = Convert.ToInt32(values[1]);
                            float myLastAngle = v.Door((VehicleDoor)door).Angle;
                            float timer = 0;
                            while (v.Door((VehicleDoor)door).Angle > 0)
                            {
                                Wait(20);
                                v.Door((VehicleDoor)door).Angle = myLastAngle;
                                myLastAngle -= float.Parse(values[17], CultureInfo.InvariantCulture);
                                if (!v.Door((VehicleDoor)door).isOpen)
                                {
                                    v.Door((VehicleDoor)door).Close();
                                    break;
                                }
                                if (timer >= 250)
                                {
                                    v.Door((VehicleDoor)door).Close();
                                    break;
                                }
                                timer++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls the game key cast from 1091 on every tick while a column 10 row matches and copies
        /// its state into itBreaks and brakePressed; outside such a vehicle both keep their last
        /// value.
        /// </summary>
        private void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');

                    if (Game.isGameKeyPressed((GameKey)1091))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (values[9] == "1")
                        {
                            GTA.Game.DisplayText("Bremse: " + brakePressed);
                        }
                    }
                    else
                    {
                        itBreaks = false;
                        brakePressed = false;
                    }
                }
            }
        }
        //release brake//
        private void ReleaseKeyBrake(object sender, KeyEventArgs e)
        {
            // Clears itBreaks and brakePressed when the released key's name is "Down", for
            // vehicles found by the column 10 lookup, and shows the new state when column 9 is
            // "1".
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');

                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (values[9] == "1")
                        {
                            GTA.Game.DisplayText("Bremse: " + (brakePressed));
                        }
                    }

                }
            }
        }

        //Auto and Manual switch
        private void ChopShopExample_KeyDown(object sender, KeyEventArgs e)
        {
            // Maps the pressed key to a code: 1 for keyAut, 2 for keyMan, 3 for keyHash; the
            // checks run in that order and later ones overwrite, so a key configured for several
            // entries resolves to keyHash first, then keyMan. Unmatched keys keep 0 and no case
            // runs.
            int keypress = 0;
            string state;


            if (e.Key.ToString() == keyAut)
            {
                keypress = 1;
            }
            if (e.Key.ToString() == keyMan)
            {
                keypress = 2;
            }
            if (e.Key.ToString() == keyHash)
            {
                keypress = 3;
            }

            switch (keypress)
            {
                // Auto mode: ChopShopExample_Tick moves doors again and, with column 9 "1" on the
                // column 10 row, speed, mode and the raw row are shown.
                case 1:
                    bOn = "Auto";
                    GTA.Game.DisplayText("EPM: " + "AUTO", 15000);
                    if (Player.Character.isInVehicle())
                    {
                        GTA.Vehicle v = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] values = this.vehLine.Split(',');

                            if (values[9] == "1")
                            {
                                state = bOn.ToString();
                                GTA.Game.DisplayText("Speed: " + v.Speed + " State: " + state + " | " + "INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;
                // Manual mode: ChopShopExample_Tick stops moving doors, and GetKeypress acts for
                // rows that pass its other column checks.
                case 2:
                    GTA.Game.DisplayText("EPM: " + "MANUAL", 15000);
                    bOn = "Manual";
                    break;
                // Info key: shows the model hash when no column 10 row matches or column 9 is not
                // "1"; column 0 of moveDoors.ini is compared against this exact text.
                case 3:
                    if (Player.Character.isInVehicle())
                    {
                        GTA.Vehicle v = Player.Character.CurrentVehicle;

                        vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] values = this.vehLine.Split(',');

                            if (values[9] == "1")
                            {
                                state = bOn.ToString();
                                GTA.Game.DisplayText("Speed: " + v.Speed + " State: " + state + " | " + "INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                            }
                        }
                        else
                        {
                            GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                        }
                    }
                    break;
            }
        }
        //Auf und Zu machen vom Flügeltor
        private void GetKeypress(object sender, KeyEventArgs e)
        {
            // Key-driven doors for rows whose column 8 is "0" or "2" and column 6 is "1", active
            // in Manual mode or whenever column 19 is "1". The opening block and the closing block
            // both run on one key press when their conditions hold, so with column 14 "1" a single
            // call opens, waits column 15 seconds and closes.
            if (Player.Character.isInVehicle())
            {
                GTA.Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] values = this.vehLine.Split(',');
                    if ((values[8] == "0" || values[8] == "2") && (values[6] == "1"))
                    {
                        if (bOn == "Manual" | values[19] == "1")
                        {
                            // & binds tighter than |, so this opens on the column 4 key, or on the
                            // column 5 key when column 14 is "1"; as non-short-circuit operators
                            // both sides are evaluated.
                            if (e.Key.ToString() == values[4] | values[14] == "1" & e.Key.ToString() == values[5])
                            {
                                int door = Convert.ToInt32(values[1]);
                                // The sweep starts at one step (column 11) rather than at the
                                // current angle and climbs by that step every 20 ms until fully
                                // open or 251 steps, ending with Open(). Example: step 5 writes 5,
                                // 10, 15 and so on until the door reports fully open.
                                float openAngle = float.Parse(values[11], CultureInfo.InvariantCulture);

                                if (values[12] == "1")
                                {
                                    float timer = 0;
                                    while (!v.Door((VehicleDoor)door).isFullyOpen)
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = openAngle;
                                        openAngle += float.Parse(values[11], CultureInfo.InvariantCulture);

                                        if (v.Door((VehicleDoor)door).isFullyOpen)
                                        {
                                            v.Door((VehicleDoor)door).Open();

                                            if (values[14] == "1")
                                            {
                                                bOpen = true;
                                            }

                                            break;
                                        }

                                        if (timer >= 250)
                                        {
                                            v.Door((VehicleDoor)door).Open();

                                            if (values[14] == "1")
                                            {
                                                bOpen = true;
                                            }

                                            break;
                                        }
                                        timer++;
                                    }
                                }
                                else
                                {
                                    v.Door((VehicleDoor)door).Open();
                                    if (values[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }
                            }

                            // Closes on the column 5 key, or on any key while bOpen is set;
                            // without column 14 "1" the vehicle must be at or below the column 2
                            // speed. bOpen is cleared only when the close completes, so if the
                            // 151-step loop runs out the next key press in this vehicle closes
                            // again.
                            if (e.Key.ToString() == values[5] | bOpen == true)
                            {
                                door = Convert.ToInt32(values[1]);
                                float MaxSpeed = float.Parse(values[2], CultureInfo.InvariantCulture);

                                if (v.Speed <= MaxSpeed | values[14] == "1")
                                {
                                    if (values[14] == "1")
                                    {
                                        // Column 15 is whole seconds, parsed with the current
                                        // culture; "3" waits 3000 ms before the close starts.
                                        int delay = int.Parse(values[15]) * 1000;
                                        Wait(delay);
                                    }

                                    if (values[12] == "1")
                                    {
                                        // Steps down from the current angle by column 11 every 20
                                        // ms and calls Close() once the door reads at or below one
                                        // step, so the last partial step snaps shut; after 151
                                        // steps the loop ends without closing.
                                        float closeAngle = v.Door((VehicleDoor)door).Angle;
                                        float timer = 0;
                                        while (timer <= 150)
                                        {
                                            Wait(20);
                                            v.Door((VehicleDoor)door).Angle = closeAngle;

                                            closeAngle -= float.Parse(values[11], CultureInfo.InvariantCulture);
                                            if (v.Door((VehicleDoor)door).Angle <= float.Parse(values[11], CultureInfo.InvariantCulture))
                                            {
                                                v.Door((VehicleDoor)door).Close();

                                                if (values[14] == "1")
                                                {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                            timer++;
                                        }
                                    }
                                    else
                                    {
                                        v.Door((VehicleDoor)door).Close(); // in case 11 ist 000 (Gerolltes Tor)

                                        if (values[14] == "1")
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
        }

        //Wagen versteckt sich im Hangar
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            // Speed-driven doors, active only while bOn is "Auto" and column 7 is "1". At or above
            // MaxSpeed (column 2) the door opens toward oeffnWinkl and may add a braking swing;
            // below it, modes 1 and 2 in column 8 close by brakeSpeed steps; at or below MinSpeed
            // (column 3) a further close runs.
            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    GTA.Vehicle v = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                    if (vehLine != "NADA")
                    {
                        string[] values = this.vehLine.Split(',');

                        int door = Convert.ToInt32(values[1]);
                        float MaxSpeed = float.Parse(values[2], CultureInfo.InvariantCulture);
                        float MinSpeed = float.Parse(values[3], CultureInfo.InvariantCulture);

                        if (values[7] == "1")
                        {
                            if (v.Speed >= MaxSpeed)
                            {
                                // A target of about zero or below falls back to 200: column 13 "0"
                                // gives oeffnWinkl "200", while "75" stays "75". The fallback text
                                // comes from float.ToString and is parsed back with
                                // InvariantCulture, which reads a whole number like 200 the same
                                // way.
                                if (float.Parse(values[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = (200.0f).ToString();
                                }
                                else
                                {
                                    oeffnWinkl = values[13];
                                }

                                if (float.Parse(values[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = (200.0f).ToString();
                                }
                                else
                                {
                                    brakeSpeed = values[21];
                                }

                                // The sweep starts from the door's current angle, so on each tick
                                // at speed it continues from where the last tick left it; if the
                                // door already reads at or above oeffnWinkl the loop is skipped.
                                float openAngle = v.Door((VehicleDoor)door).Angle;

                                if (values[12] == "1")
                                {
                                    float timer = 0;
                                    while (v.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        // Workaround for blended doors (e.g. blackhawk). 
                                        // Maybe it's because we fetch our angle super fast, 
                                        // so the angle is not up to date for blending.
                                        keepRais = openAngle;
                                        v.Door((VehicleDoor)door).Angle = openAngle;
                                        openAngle += float.Parse(values[11], CultureInfo.InvariantCulture);

                                        if (v.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                        {
                                            break;
                                        }

                                        if (timer >= 250)
                                        {
                                            v.Door((VehicleDoor)door).Open();
                                            break;
                                        }
                                        timer++;
                                    }

                                    brkHelp = false;
                                    // With the brake key held and column 8 "1" or "2", the door
                                    // swings further by brakeSpeed per 20 ms step until fully
                                    // open, above 359 or 251 steps, and then a force of the column
                                    // 20 value along the vehicle's relative Y axis is applied,
                                    // once per tick while the key is held.
                                    if (itBreaks == true && (values[8] == "1" || values[8] == "2"))
                                    {
                                        float brakeAngle = v.Door((VehicleDoor)door).Angle;
                                        float timer2 = 0;
                                        while (v.Door((VehicleDoor)door).Angle <= float.Parse("359", CultureInfo.InvariantCulture))
                                        {

                                            Wait(20);
                                            v.Door((VehicleDoor)door).Angle = brakeAngle;
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                            if (v.Door((VehicleDoor)door).isFullyOpen)
                                            {
                                                break;
                                            }

                                            if (timer2 >= 250)
                                            {
                                                v.Door((VehicleDoor)door).Open();
                                                break;
                                            }
                                            timer2++;
                                        }

                                        float brakeForce = float.Parse(values[20], CultureInfo.InvariantCulture);
                                        Vector3 force = new Vector3(0, brakeForce, 0);
                                        v.ApplyForceRelative(force);

                                        // brkHelp records the swing so the next high-speed tick
                                        // without the brake key brings the door back.
                                        brkHelp = true;
                                        openAngle = 0;
                                    }
                                    else
                                    {
                                        // Without braking, a pending swing is first closed by
                                        // brakeSpeed steps until the door no longer reports open
                                        // or 251 steps pass; keepRais is then written back, which
                                        // is this tick's last sweep angle, or the value last
                                        // stored by any handler if the sweep did not run.
                                        if (brkHelp)
                                        {
                                            float closeAngle = v.Door((VehicleDoor)door).Angle;
                                            float timer2 = 0;
                                            while (v.Door((VehicleDoor)door).Angle > 0)
                                            {
                                                Wait(20);
                                                v.Door((VehicleDoor)door).Angle = closeAngle;
                                                closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                                if (!v.Door((VehicleDoor)door).isOpen)
                                                {
                                                    break;
                                                }

                                                if (timer2 >= 250)
                                                {
                                                    v.Door((VehicleDoor)door).Close();
                                                    break;
                                                }
                                                timer2++;
                                            }

                                            brkHelp = false;
                                        }

                                        v.Door((VehicleDoor)door).Angle = keepRais;

                                    }
                                }
                                else
                                {
                                    // Column 12 not "1": the door is opened at once on every tick
                                    // at speed.
                                    v.Door((VehicleDoor)door).Open();
                                }
                            }
                            else
                            {
                                // Below MaxSpeed, modes 1 and 2 close by brakeSpeed steps, using
                                // the value kept from the last high-speed tick or the initial
                                // "200"; the loop stops at or below 0.001, when the door no longer
                                // reports open, or after 351 steps.
                                if ((values[8] == "1" || values[8] == "2"))
                                {
                                    float closeAngle = v.Door((VehicleDoor)door).Angle;
                                    float timer = 0;
                                    while (v.Door((VehicleDoor)door).Angle > 0)
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = closeAngle;
                                        closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (v.Door((VehicleDoor)door).Angle <= 0.001)
                                        {
                                            v.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        if (!v.Door((VehicleDoor)door).isOpen)
                                        {
                                            v.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        if (timer >= 350)
                                        {
                                            v.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        timer++;
                                    }
                                }
                            }

                            // This check follows the MaxSpeed branch in the same tick, so both
                            // closes can run one after the other. Example: MaxSpeed 20, MinSpeed
                            // 5, speed 3 and mode 2 with column 12 "1" run the brakeSpeed close
                            // and then this column 11 close.
                            if (v.Speed <= MinSpeed)
                            {
                                if ((values[8] == "0" || values[8] == "2") && (values[12] == "1"))
                                {
                                    float closeAngle = v.Door((VehicleDoor)door).Angle;
                                    float timer = 0;
                                    while (timer <= 350)
                                    {
                                        Wait(20);
                                        v.Door((VehicleDoor)door).Angle = closeAngle;

                                        closeAngle -= float.Parse(values[11], CultureInfo.InvariantCulture);
                                        // The close ends with Close() once the door reads at or
                                        // below one column 11 step, and gives up after 351 steps
                                        // without closing.
                                        if (v.Door((VehicleDoor)door).Angle <= float.Parse(values[11], CultureInfo.InvariantCulture))
                                        {
                                            v.Door((VehicleDoor)door).Close();

                                            break;
                                        }
                                        timer++;
                                    }
                                }
                                else
                                {
                                    // Other modes, or column 12 not "1", close the door at once on
                                    // every tick at or below MinSpeed.
                                    v.Door((VehicleDoor)door).Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first row whose column 0 equals key and whose column keyT equals which1, or
        /// "NADA" when none does; with keyT 10 the row instead needs column 10 to be "1", and
        /// which1 is ignored. The file is opened afresh on each call and a missing file throws.
        /// Example: key "12345", keyT 1, which1 "2" matches the row "12345,2,…", but not "12345,
        /// 2,…", since comparison is exact text.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";

            FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read);

            using (StreamReader sr = new StreamReader(fs))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    String colValue;
                    String verification;
                    Boolean found = false;
                    // Rows starting with "#" are skipped, as are rows with keyT or fewer fields:
                    // "a,b,c" splits into three and passes only for keyT up to 2.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {

                        string[] vehData = line.Split(',');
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
                        if ((vehData[0] == key) && (colValue == verification))
                        {
                            this.keyValue = line;
                            found = true;
                            sr.Close();
                            break;
                        }
                        // A non-matching row resets the result, so only the row that breaks the
                        // loop is returned.
                        this.keyValue = "NADA";
                        found = false;
                    }
                }
                sr.Close();
                return this.keyValue;
            }
        }

        /// <summary>
        /// Returns the text between the first and second colon of the first line that starts with
        /// keyT followed by ":", or an empty string when no line does; a missing file throws. The
        /// colon keeps "1:" from matching "10:" or "11:". Example: keyT 3 and the line "3:F7"
        /// return "F7", and "3:F7:x" also returns "F7".
        /// </summary>
        public string ReadConfig(int keyT, string iniFilePath)
        {
            string configValue = "";
            FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read);
            using (StreamReader sr = new StreamReader(fs))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith(keyT + ":"))
                    {
                        string[] configLine = line.Split(':');
                        sr.Close();

                        configValue = configLine[1];
                        break;
                    }
                }
                sr.Close();
            }
            return configValue;
        }
    }
}
