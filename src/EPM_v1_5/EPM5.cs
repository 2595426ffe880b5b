/*
 * Moves doors of the player's current vehicle according to per-model rows in
 * ./scripts/moveDoors.ini, driven by tick and key events, with key names read once from
 * ./scripts/moveDoors.conf in the constructor. The door handlers look up a row by the vehicle's
 * model hash through ReadSettings, which rereads the ini on each call, split it on commas and
 * branch on numbered columns: column 23 selects trigger, elevator or propeller behaviour, column 8
 * selects key or brake driven moves, and column 12 chooses stepped animation over an instant Open
 * or Close. Stepped motion loops with Wait between angle writes and is mostly capped by a step
 * counter. Fields carry state between handlers: bOn gates the automatic tick and the key path,
 * itBreaks passes the brake state to the automatic tick, myKeyWatch passes elevator keys to
 * MyKeyWatcher, and keepRais keeps the last opening angle.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using GTA;
using GTA.Native;

namespace EPM_v1_5
{
    /// <summary>
    /// Runs as a script: the constructor subscribes the handlers, and the game then calls them on
    /// its ticks and key events.
    /// </summary>
    class EPM5 : GTA.Script
    {
        /// <summary>
        /// Set true by GetKeypress after an opening when column 14 is "1"; the close block later in
        /// the same call sees it, waits, closes the door and sets it false again.
        /// </summary>
        private bool bOpen = false;
        /// <summary>
        /// Holds the row last returned by ReadSettings; each handler overwrites it before use, so
        /// its value lasts only until the next lookup.
        /// </summary>
        private string vehLine;

        /// <summary>
        /// Written by the close branch of GetKeypress with the door index from column 1; the other
        /// handlers use locals of the same name.
        /// </summary>
        public int door;
        /// <summary>
        /// Result of ReadSettings: the matching ini row, or "NADA" when no row matched, which is
        /// the exact string callers test against.
        /// </summary>
        public string keyValue;
        public string lineValue;
        /// <summary>
        /// Line currently being scanned, shared by ReadSettings and ReadConfig.
        /// </summary>
        public string line;
        /// <summary>
        /// Last angle written by the opening loops in ChopShopExample_Tick, PlanePropeller_Tick and
        /// GetLightsOnOff_Tick; ChopShopExample_Tick writes it back to the door when no brake
        /// assist is running, so its value may come from whichever of these ran last.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target opening angle kept as text and parsed again on every loop check;
        /// ChopShopExample_Tick fills it from column 13, PlanePropeller_Tick from column 25.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Angle step for brake driven moves, kept as text; it starts at "200" and is replaced from
        /// column 21 whenever the automatic tick is at or above its opening speed, so the closing
        /// branch below that speed uses whatever was stored last.
        /// </summary>
        public string brakeSpeed = "200";

        /// <summary>
        /// Key names from moveDoors.conf entries 1 to 11, compared against e.Key.ToString(); an
        /// entry absent from the file leaves the field as an empty string.
        /// </summary>
        public string keyHash;
        public string keyAut;
        public string keyMan;
        public string keyRolL;
        public string keyRolR;
        public string keyPitD;
        public string keyPitU;
        public string keyLift;
        public string keySink;
        public string keyYawL;
        public string keyYawR;

        /// <summary>
        /// Mode switch holding "Auto" or "Manual": ChopShopExample_Tick acts only in "Auto", and
        /// GetKeypress acts in "Manual" or on rows that enable keys with column 19.
        /// </summary>
        public string bOn = "Auto";
        /// <summary>
        /// Mirrors whether the game's brake key is held; PressKeyBrake refreshes it on the tick and
        /// ChopShopExample_Tick reads it to add the brake assist.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// Records that the brake assist opened the door further, so the first automatic tick
        /// without braking steps it shut once and then clears the flag.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Value matched against column 1 by the handlers that look up with ReadSettings(..., 1,
        /// ...), so only rows whose column 1 reads "5" drive them; changing it changes which rows
        /// those handlers pick.
        /// </summary>
        public Int32 doorNumb = 5;
        /// <summary>
        /// Elevator key state: 0 at start, 1 after the column 4 key goes down, 2 after the column 5
        /// key goes down, 3 after either is released; MyKeyWatcher acts on it each tick.
        /// </summary>
        public int myKeyWatch = 0;

        /// <summary>
        /// Handlers are attached before the key names are read, and each of the eleven ReadConfig
        /// calls opens the conf file again; a missing conf file makes FileMode.Open throw here, so
        /// the script object is not created.
        /// </summary>
        public EPM5()
        {
            // Tick-events
            Tick += GetLightsOnOff_Tick;
            Tick += PlanePropeller_Tick;
            Tick += ChopShopExample_Tick;
            // PressKeyBrake keeps itBreaks current on the tick; ChopShopExample_Tick reads that
            // flag instead of polling the brake itself.
            Tick += PressKeyBrake;

            // Key-Press-events
            KeyDown += PlaneTrigger_KeyDown;
            KeyUp += PlaneTrigger_KeyUp;
            KeyDown += PlaneElevatorTrigger_KeyDown;
            KeyUp += PlaneElevatorTrigger_KeyUp;
            KeyDown += ChopShopExample_KeyDown;
            // GetKeypress and ChopShopExample_KeyDown both see every key, so one press can switch
            // the mode and move a door if the conf and ini name the same key.
            KeyDown += GetKeypress;

            // Special event
            Tick += GetSpecialDoors;

            Tick += MyKeyWatcher;

            // Entry numbers map to fields in order: 1 keyHash, 2 keyAut, 3 keyMan, then 4 to 11
            // for keyRolL through keyYawR.
            keyHash = ReadConfig(1, "./scripts/moveDoors.conf");
            keyAut = ReadConfig(2, "./scripts/moveDoors.conf");
            keyMan = ReadConfig(3, "./scripts/moveDoors.conf");
            keyRolL = ReadConfig(4, "./scripts/moveDoors.conf");
            keyRolR = ReadConfig(5, "./scripts/moveDoors.conf");
            keyPitD = ReadConfig(6, "./scripts/moveDoors.conf");
            keyPitU = ReadConfig(7, "./scripts/moveDoors.conf");
            keyLift = ReadConfig(8, "./scripts/moveDoors.conf");
            keySink = ReadConfig(9, "./scripts/moveDoors.conf");
            keyYawL = ReadConfig(10, "./scripts/moveDoors.conf");
            keyYawR = ReadConfig(11, "./scripts/moveDoors.conf");

        }
        // #####################################################################################################################
        // #####################################################################################################################
        // KEY DOWN EVENTS
        // #####################################################################################################################
        // #####################################################################################################################
       private void PlaneTrigger_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // Lenk- /Heckklappe einfahren (HOCH / RUNTER)
            if(Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                // Picks the first row for this model whose column 1 equals doorNumb; other rows
                // for the same model are not reached by this lookup.
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine != "NADA")
                {
                    // Indices up to 25 are read below, so a matched row with fewer than 26 fields
                    // throws IndexOutOfRangeException.
                    var allLines = vehLine.Split(',');
                    // Trigger rows need column 23 "1" and column 25 "3"; the non-short-circuit &
                    // evaluates both comparisons, which has no side effects here.
                    if (allLines[23] == "1" & allLines[25] == "3")
                    {
                        if (Convert.ToInt32(allLines[1]) == doorNumb)
                        {
                            var doorID = Convert.ToInt32(allLines[1]);
                            // Each key press first snaps the door to the rest angle in column 24,
                            // so any animation starts from that angle.
                            car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture);


                            // Only the key named in column 4 animates; any other key leaves the
                            // door at the rest angle through the else branch.
                            if (e.Key.ToString() == allLines[4])
                            {
                                var watcher = float.Parse(allLines[24], CultureInfo.InvariantCulture);
                                if (allLines[12] == "1")
                                {
                                    // d2 counts steps; with Wait(20) per step the 250 limit bounds
                                    // the loop to about 251 waits, roughly five seconds.
                                    float d2 = 0;
                                    while (!car.Door((VehicleDoor)doorID).isFullyOpen)
                                    {
                                        Wait(20);
                                        car.Door((VehicleDoor)doorID).Angle = watcher;
                                        // Example: rest angle 0 and column 11 step 10 write 0, 10,
                                        // 20, ... every 20 ms until the door reports fully open.
                                        watcher += float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                        // Reaching fully open ends the stroke with Close, so the
                                        // door is left shut rather than open.
                                        if (car.Door((VehicleDoor)doorID).isFullyOpen)
                                        {
                                            car.Door((VehicleDoor)doorID).Close();
                                            break;
                                        }
                                        if (d2 >= 250)
                                        {
                                            car.Door((VehicleDoor)doorID).Close();
                                            break;
                                        }
                                        d2++;
                                    }
                                }
                                else
                                {
                                    // Without animation (column 12 not "1") the press closes the
                                    // door at once.
                                    car.Door((VehicleDoor)doorID).Close();
                                }
                            }
                            else car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // KEY UP EVENTS
        // #####################################################################################################################
        // #####################################################################################################################
        private void PlaneTrigger_KeyUp(object sender, GTA.KeyEventArgs e)
        {
            if(Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                // Same lookup as the key-down handler, but the row here only needs column 23 "1";
                // column 25 is not checked.
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine != "NADA")
                {
                    var allLines = vehLine.Split(',');
                    if (allLines[23] == "1")
                    {
                        if (Convert.ToInt32(allLines[1]) == doorNumb)
                        {
                            var doorID = Convert.ToInt32(allLines[1]);
                            // Releasing a key snaps the door to the column 24 rest angle before
                            // anything else.
                            car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == allLines[4])
                            {
                                var watcher = float.Parse(allLines[24], CultureInfo.InvariantCulture);
                                if (allLines[12] == "1")
                                {
                                    float d2 = 0;
                                    // Steps the angle down by column 11 while the door reads above
                                    // the rest angle; after 250 steps the door is put back at
                                    // rest.
                                    while (car.Door((VehicleDoor)doorID).Angle > float.Parse(allLines[24], CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        car.Door((VehicleDoor)doorID).Angle = watcher;
                                        watcher -= float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                        if (d2 >= 250)
                                        {
                                            car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture);
                                            break;
                                        }
                                        d2++;
                                    }


                                }
                                else
                                {
                                    // Without animation, and for keys other than column 4, the
                                    // door is left at the rest angle.
                                    car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture);
                                }
                            }

                            else
                            { car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture); }
                        }
                    }
                }
            }
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // KEY DOWN ELEVATOR EVENTS
        // #####################################################################################################################
        // #####################################################################################################################
        private void PlaneElevatorTrigger_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // Lenk- /Heckklappe einfahren (HOCH / RUNTER)
            if(Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine != "NADA")
                {
                    var allLines = vehLine.Split(',');
                    // Elevator rows use column 23 "2"; this handler only records which key is down
                    // and leaves the motion to MyKeyWatcher.
                    if (allLines[23] == "2")
                    {
                        if (Convert.ToInt32(allLines[1]) == doorNumb)
                        {
                            var doorID = Convert.ToInt32(allLines[1]);
                            // Any key down resets the door to the column 24 rest angle before the
                            // watcher moves it.
                            car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture);

                            // Column 4 names the opening key (state 1), column 5 the closing key
                            // (state 2); any other key closes the door and leaves myKeyWatch
                            // unchanged.
                            if (e.Key.ToString() == allLines[4])
                            {
                                myKeyWatch = 1;
                            }
                            else if (e.Key.ToString() == allLines[5])
                            {
                                myKeyWatch = 2;
                            }
                            else car.Door((VehicleDoor)doorID).Close();
                        }
                    }
                }
            }
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // KEY UP ELEVATOR EVENTS
        // #####################################################################################################################
        // #####################################################################################################################
        private void PlaneElevatorTrigger_KeyUp(object sender, GTA.KeyEventArgs e)
        {
            // Lenk- /Heckklappe einfahren (HOCH / RUNTER)
            if(Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine != "NADA")
                {
                    var allLines = vehLine.Split(',');
                    if (allLines[23] == "2")
                    {
                        if (Convert.ToInt32(allLines[1]) == doorNumb)
                        {
                            // Releasing either configured key sets state 3, which MyKeyWatcher
                            // turns into a return to the rest angle on its next run.
                            if (e.Key.ToString() == allLines[4])
                            {
                                myKeyWatch = 3;
                            }
                            if (e.Key.ToString() == allLines[5])
                            {
                                myKeyWatch = 3;
                            }
                        }
                    }
                }
            }
        }

       // #####################################################################################################################
       // #####################################################################################################################
       // WATCHING ... ... ... myKeyWatch
       // #####################################################################################################################
       // #####################################################################################################################
       private void MyKeyWatcher(object sender, EventArgs e)
       {
           // Bindet die Monster Trucks an
           if (Player.Character.isInVehicle())
           {
               var car = Player.Character.CurrentVehicle;
               // Runs on each tick and rereads the ini, so the state left by the key handlers
               // keeps being applied until they change it.
               vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
               if (vehLine != "NADA")
               {
                   var allLines = vehLine.Split(',');
                   if (allLines[23] == "2")
                   {
                       if (Convert.ToInt32(allLines[1]) == doorNumb)
                       {
                           var doorID = Convert.ToInt32(allLines[1]);
                           // States 0 and 3 write the column 24 rest angle to the door on each
                           // tick.
                           if (myKeyWatch == 0 | myKeyWatch == 3)
                           {
                               car.Door((VehicleDoor)doorID).Angle = float.Parse(allLines[24], CultureInfo.InvariantCulture);
                           }
                           // State 1 is not cleared after the loop, so the opening is repeated
                           // each tick while the key is held, starting from wherever the door is.
                           if (myKeyWatch == 1)
                           {
                               if (allLines[12] == "1")
                               {
                                   // Steps start from the door's current angle: at 40 with column
                                   // 11 step 5 the writes are 45, 50, ... every 20 ms.
                                   var watcher = car.Door((VehicleDoor)doorID).Angle;
                                   float d2 = 0;
                                   // Besides this 300 degree bound, the loop ends when the door
                                   // reports fully open or after 250 steps, both calling Open.
                                   while (car.Door((VehicleDoor)doorID).Angle <= 300f)
                                   {
                                       Wait(20);
                                       watcher += float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                       if (car.Door((VehicleDoor)doorID).isFullyOpen)
                                       {
                                           car.Door((VehicleDoor)doorID).Open();
                                           break;
                                       }
                                       if (d2 >= 250)
                                       {
                                           car.Door((VehicleDoor)doorID).Open();
                                           break;
                                       }
                                       // The angle is written after the checks, so each stopping
                                       // test sees the angle from the previous step.
                                       car.Door((VehicleDoor)doorID).Angle = watcher;
                                       d2++;
                                   }
                               }
                               else
                               {
                                   car.Door((VehicleDoor)doorID).Open();
                               }
                           }
                           // Closing runs whatever column 12 holds, stepping down by column 11
                           // from the current angle.
                           if (myKeyWatch == 2)
                           {
                               var watcher = car.Door((VehicleDoor)doorID).Angle;
                               float d2 = 0;
                               while (car.Door((VehicleDoor)doorID).Angle <= 300f)
                               {
                                   Wait(20);
                                   watcher -= float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                   // Exits when the door no longer reports open or after 250
                                   // steps, both ending in Close.
                                   if (!car.Door((VehicleDoor)doorID).isOpen)
                                   {
                                       car.Door((VehicleDoor)doorID).Close();
                                       break;
                                   }
                                   if (d2 >= 250)
                                   {
                                       car.Door((VehicleDoor)doorID).Close();
                                       break;
                                   }
                                   car.Door((VehicleDoor)doorID).Angle = watcher;
                                   d2++;
                               }
                           }
                       }
                   }
               }
           }
       }

        // #####################################################################################################################
        // #####################################################################################################################
        // ALL TICK EVENTS ... ... ... GetSpecialDoors());
        // #####################################################################################################################
        // #####################################################################################################################
        private void PlanePropeller_Tick(object sender, EventArgs e)
        {
            // Bindet die Monster Trucks an
            if(Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine != "NADA")
                {
                    var allLines = vehLine.Split(',');
                    // The door index is parsed before the mode check, so column 1 must be an
                    // integer on every matched row, not only on propeller rows.
                    var doorID = Convert.ToInt32(allLines[1]);
                    // Propeller rows use column 23 "3" and take their target angle from column 25.
                    if (allLines[23] == "3")
                    {
                        oeffnWinkl = allLines[25];
                        // d1 restarts at 0 on every tick, so each tick sweeps the door from 0 up
                        // to the target again, and repeated ticks keep it cycling while the player
                        // stays in the vehicle.
                        float d1 = 0;
                        float d2 = 0;
                        while (car.Door((VehicleDoor)doorID).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                        {
                            // Wait(0) yields once per step, so a sweep advances one step per frame
                            // instead of every 20 ms.
                            Wait(0);
                            keepRais = d1;
                            car.Door((VehicleDoor)doorID).Angle = d1;
                            // Example: target 90 and step 15 write 0, 15, 30, 45, 60, 75, 90, and
                            // the check below stops after the write that reaches 90, seven writes
                            // in all.
                            d1 += float.Parse(allLines[11], CultureInfo.InvariantCulture);
                            if (car.Door((VehicleDoor)doorID).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                break;
                            // With a zero step the angle never reaches the target, and this cap
                            // ends the sweep after 251 writes.
                            if (d2 >= 250)
                                break;
                            d2++;
                        }
                    }
                }
            }
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // Read if door should be a "special" door
        // #####################################################################################################################
        // #####################################################################################################################
        private void GetSpecialDoors(object sender, EventArgs e)
        {
            // Mirroring runs while the player is entering a vehicle and again while seated, so the
            // second door follows from the moment of entry.
            if(Player.Character.isGettingIntoAVehicle)
            {
                Vehicle car = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] allLines = vehLine.Split(',');
                    // Column 22 "1" marks a paired door: the angle of the door in column 1 is
                    // copied to the door in column 2, so columns 1 and 2 holding 4 and 5 keep door
                    // 5 at door 4's angle.
                    if (allLines[22] == "1")
                    {
                        // Get prefs and doors
                        int door = Convert.ToInt32(allLines[1]);
                        int door2 = Convert.ToInt32(allLines[2]);
                        car.Door((VehicleDoor)door2).Angle = car.Door((VehicleDoor)door).Angle;
                    }
                }
            }
            
            if(Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] allLines = vehLine.Split(',');
                    
                    // Get prefs and doors
                    int door = Convert.ToInt32(allLines[1]);
                    // Both indices are parsed before the column 22 check, so a non-integer in
                    // column 2, which other handlers read as a speed, throws FormatException on
                    // any matched row here.
                    int door2 = Convert.ToInt32(allLines[2]);

                    if (allLines[22] == "1")
                    {
                        // Update 2nd door according to 1st door
                        car.Door((VehicleDoor)door2).Angle = car.Door((VehicleDoor)door).Angle;
                    }
                }
            }
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // TICK - AUTO LIGHTS
        // #####################################################################################################################
        // #####################################################################################################################
        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                // This lookup uses column 10 "1" instead of doorNumb, so it takes the first row
                // for the model with column 10 set, which can differ from the row the door
                // handlers use.
                vehLine = ReadSettings(car.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] allLines = vehLine.Split(',');

                    // Column 16 "1" ties the door in column 1 to the headlights: lights on raise
                    // it toward column 18, lights off lower it until it reports shut, both
                    // stepping by column 17.
                    if (allLines[16] == "1")
                    {
                        // Runs on every tick, so the lights state is applied continuously rather
                        // than on change; with column 9 "1" the status text is redrawn each tick
                        // as well.
                        if (car.LightsOn)
                        {
                            // Get prefs and doors
                            if (allLines[9] == "1")
                            {
                                Game.DisplayText("LICHT: AN ");
                            }
                            int door = Convert.ToInt32(allLines[1]);
                            float angleOf1stDoor = car.Door((VehicleDoor)door).Angle;
                            string lightsAngle = allLines[18];

                            // Opens only while the door is below the target, so once raised the
                            // tick does nothing more while the lights stay on.
                            if (angleOf1stDoor < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                float d1 = angleOf1stDoor;
                                while (car.Door((VehicleDoor)door).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                {
                                    Wait(20);
                                    keepRais = d1;
                                    car.Door((VehicleDoor)door).Angle = d1;
                                    // Example: door at 0, column 17 "10" and column 18 "60" write
                                    // 0, 10, ..., 60, and Open is called after the write that
                                    // reaches 60.
                                    d1 += float.Parse(allLines[17], CultureInfo.InvariantCulture);
                                    if (car.Door((VehicleDoor)door).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        car.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                    // This bound tests the stepped value d1 rather than a step
                                    // count, so the loop stops once that value reaches 250.
                                    if (d1 >= 250)
                                    {
                                        car.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (allLines[9] == "1")
                            {
                                Game.DisplayText("LICHT: AUS ");
                            }
                            int door = Convert.ToInt32(allLines[1]);

                            // Lowers from the current angle; when the door is already shut the
                            // Angle > 0 test fails at once, so a tick with the lights off does no
                            // waiting.
                            var watcher = car.Door((VehicleDoor)door).Angle;
                            float d2 = 0;
                            while (car.Door((VehicleDoor)door).Angle > 0f)
                            {
                                Wait(20);
                                car.Door((VehicleDoor)door).Angle = watcher;
                                watcher -= float.Parse(allLines[17], CultureInfo.InvariantCulture);
                                // Leaves through Close as soon as the door no longer reports open,
                                // or after 250 steps.
                                if (!car.Door((VehicleDoor)door).isOpen)
                                {
                                    car.Door((VehicleDoor)door).Close();
                                    break;
                                }
                                if (d2 >= 250)
                                {
                                    car.Door((VehicleDoor)door).Close();
                                    break;
                                }
                                d2++;
                            }
                        }
                    }
                }
            }
        }

        private void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                // The brake flags are refreshed only for vehicles with a column 10 "1" row;
                // otherwise itBreaks keeps its last value.
                vehLine = ReadSettings(car.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] allLines = vehLine.Split(',');

                    // Polls GameKey.VehicleBrake each tick, so itBreaks follows the key as long as
                    // the player is in a configured vehicle.
                    if (Game.isGameKeyPressed(GameKey.VehicleBrake))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (allLines[9] == "1")
                        {
                            // With column 9 "1" this shows the flag as text, which reads "Bremse:
                            // True" while braking.
                            Game.DisplayText("Bremse: " + brakePressed);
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

        /// <summary>
        /// Clears both brake flags when called with the Down key, for a vehicle that has a column
        /// 10 "1" row.
        /// </summary>
        private void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(car.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] allLines = vehLine.Split(',');

                    // Trim tolerates surrounding spaces in the key name; no key other than Down
                    // clears the flags here.
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (allLines[9] == "1")
                        {
                            Game.DisplayText("Bremse: " + brakePressed);
                        }
                    }
                }
            }
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // EXAMPLE CHOP SHOP
        // #####################################################################################################################
        // #####################################################################################################################
        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // keypress stays 0 when no configured key matched, and the switch then does nothing.
            var keypress = 0;

            // The three checks are independent, so when two conf entries name the same key the
            // later one wins: keyAut equal to keyHash gives 3.
            if (e.Key.ToString() == keyAut)
                keypress = 1;

            if (e.Key.ToString() == keyMan)
                keypress = 2;

            if (e.Key.ToString() == keyHash)
                keypress = 3;

            
            switch (keypress)
            {
                // Flip Trigger for Specials Off<->On (Mouse Event)
                case 1:
                    // Case 1 turns on automatic mode, which is what lets ChopShopExample_Tick run
                    // its speed and brake logic.
                    bOn = "Auto";
                    Game.DisplayText("EPM: AUTO", 15000);


                    if (Player.Character.isInVehicle())
                    {
                        Vehicle car = Player.Character.CurrentVehicle;
                        // The debug line needs a row with column 10 "1" and column 9 "1"; it shows
                        // speed, mode and the row with a space after each comma.
                        vehLine = ReadSettings(car.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        var state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] allLines = vehLine.Split(',');
                            if (allLines[9] == "1")
                            { state = bOn.ToString(); Game.DisplayText("Speed: " + car.Speed + " State: " + state + " | INI Line: " + (vehLine.Replace(",", ", ").ToString())); }
                        }
                    }
                    break;
                // Flip Trigger for Specials Off<->On (Key Event)
                case 2:
                    Game.DisplayText("EPM: MANUAL", 15000);
                    // Manual mode stops ChopShopExample_Tick and lets GetKeypress act on rows that
                    // lack column 19.
                    bOn = "Manual";
                    break;
                // Case 3 only reports: the debug row when column 9 is "1", otherwise the model
                // hash, which is the value column 0 of a new ini row must hold.
                case 3:
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle car = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(car.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        var state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] allLines = vehLine.Split(',');
                            if (allLines[9] == "1")
                            { state = bOn.ToString(); Game.DisplayText("Speed: " + car.Speed + " State: " + state + " | INI Line: " + (vehLine.Replace(",", ", ").ToString()) + " | "); }
                            else
                            {
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                            }
                        }
                        else Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                    }
                    break;
            }
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // KEY PRESS
        // #####################################################################################################################
        // #####################################################################################################################
        private void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            // Bindet die Monster Trucks an
            if (Player.Character.isInVehicle())
            {
                Vehicle car = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    // Keys act only on rows with column 8 "0" or "2" and column 6 "1".
                    var allLines = vehLine.Split(',');

                    // SocketID
                    if ((allLines[8] == "0" || allLines[8] == "2") & allLines[6] == "1")
                    {
                        // In "Auto" mode a row still reacts to keys when its column 19 is "1".
                        if (bOn == "Manual" | allLines[19] == "1") 
                        {
                            // & binds tighter than |, so this reads key equals column 4, or column
                            // 14 "1" together with key equals column 5; with column 14 set, the
                            // column 5 key opens too.
                            if (e.Key.ToString() == allLines[4] | allLines[14] == "1" & e.Key.ToString() == allLines[5])
                            {
                                int door = Convert.ToInt32(allLines[1]);
                                // The stepped opening starts at the step size itself rather than
                                // the current angle: step 8 writes 8, 16, 24, ... until the door
                                // reports fully open.
                                float openAngle = float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                if (allLines[12] == "1")
                                {
                                    float d2 = 0;
                                    while (!car.Door((VehicleDoor)door).isFullyOpen)
                                    {
                                        Wait(20);
                                        car.Door((VehicleDoor)door).Angle = openAngle;
                                        openAngle += float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                        if (car.Door((VehicleDoor)door).isFullyOpen)
                                        {
                                            car.Door((VehicleDoor)door).Open();
                                            if (allLines[14] == "1")
                                            {
                                                // bOpen makes the close block below run within this
                                                // same call, giving an open, wait, close cycle from
                                                // one press.
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        if (d2 >= 250)
                                        {
                                            car.Door((VehicleDoor)door).Open();
                                            if (allLines[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        d2++;
                                    }
                                }
                                else
                                {
                                    car.Door((VehicleDoor)door).Open();
                                    if (allLines[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }
                            }
                            // Runs for the column 5 key, or straight after an auto-close opening;
                            // the handler stays inside this call through both the delay and the
                            // closing steps.
                            if (e.Key.ToString() == allLines[5] | bOpen)
                            {
                                door = Convert.ToInt32(allLines[1]);
                                // Column 2 is read here as the speed limit for closing by key.
                                float closeSpeed = float.Parse(allLines[2], CultureInfo.InvariantCulture);
                                // Closing by key happens only at or below that speed, e.g. limit 5
                                // and speed 7 leaves the door open; with column 14 "1" the speed
                                // is ignored.
                                if (car.Speed <= closeSpeed | allLines[14] == "1")
                                {
                                    if (allLines[14] == "1")
                                    {
                                        // Column 15 is whole seconds: "3" waits 3000 ms before
                                        // closing, and a non-integer throws FormatException.
                                        int delay = int.Parse(allLines[15]) * 1000;
                                        Wait(delay);
                                    }
                                    if (allLines[12] == "1")
                                    {
                                        float closeAngle = car.Door((VehicleDoor)door).Angle;
                                        float d2 = 0;
                                        // At most 151 steps of 20 ms, about three seconds.
                                        while (d2 <= 150)
                                        {
                                            Wait(20);
                                            car.Door((VehicleDoor)door).Angle = closeAngle;
                                            closeAngle -= float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                            // Stops once the angle is at or below one step: from
                                            // 60 with step 5 it writes 60, 55, ..., 5 and then
                                            // closes, twelve writes in all.
                                            if (car.Door((VehicleDoor)door).Angle <= float.Parse(allLines[11], CultureInfo.InvariantCulture))
                                            {
                                                car.Door((VehicleDoor)door).Close();
                                                if (allLines[14] == "1")
                                                {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                            d2++;
                                        }
                                    }
                                    else
                                    {
                                        // Without animation the door shuts at once, and bOpen
                                        // clears for auto-close rows.
                                        car.Door((VehicleDoor)door).Close();
                                        if (allLines[14] == "1")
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

        // #####################################################################################################################
        // #####################################################################################################################
        // ALL BRAKE PEDAL DOWN                                 ####!!!!!! 
        // #####################################################################################################################
        // #####################################################################################################################
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            // Bindet die Monster Trucks an
            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle car = Player.Character.CurrentVehicle;
                    // Runs only in "Auto" mode, and looks up the row each tick, so speed changes
                    // take effect on the next tick.
                    vehLine = ReadSettings(car.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                    if (vehLine != "NADA")
                    {
                        var allLines = vehLine.Split(',');
                        // Column 1 is the door, column 2 the speed at or above which it opens,
                        // column 3 the speed at or below which it closes.
                        var doorID = Convert.ToInt32(allLines[1]);
                        var openSpeed = float.Parse(allLines[2], CultureInfo.InvariantCulture);
                        var minSpd = float.Parse(allLines[3], CultureInfo.InvariantCulture);

                        // AutoCloseID
                        if (allLines[7] == "1")
                        {
                            // Column 7 "1" enables this behaviour; at or above the column 2 speed
                            // the door is opened toward the column 13 angle.
                            if (car.Speed >= openSpeed)
                            {
                                // A column 13 of 0 (anything up to 0.0001) falls back to "200";
                                // column 21 likewise falls back to "200" for the brake step.
                                if (float.Parse(allLines[13], CultureInfo.InvariantCulture) <= 0.0001)
                                { oeffnWinkl = "200"; }
                                else oeffnWinkl = allLines[13];
                                if (float.Parse(allLines[21], CultureInfo.InvariantCulture) <= 0.0001)
                                { brakeSpeed = "200"; }
                                else brakeSpeed = allLines[21];

                                var watcher = car.Door((VehicleDoor)doorID).Angle;

                                // With column 12 not "1" the door is simply opened at once.
                                if (allLines[12] == "1")
                                {
                                    float d2 = 0;
                                    // Steps up from the current angle; once the door is at the
                                    // target this test fails at once, so steady driving above the
                                    // speed costs no waiting.
                                    while (car.Door((VehicleDoor)doorID).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        // keepRais is set before each write, so it ends as the
                                        // last angle written, which the non-braking branch below
                                        // restores.
                                        keepRais = watcher;
                                        car.Door((VehicleDoor)doorID).Angle = watcher;
                                        watcher += float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                        if (car.Door((VehicleDoor)doorID).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                            break;
                                        if (d2 >= 250)
                                        {
                                            car.Door((VehicleDoor)doorID).Open();
                                            break;
                                        }
                                        d2++;
                                    }
                                    brkHelp = false;
                                    // The brake assist needs the brake held (itBreaks from
                                    // PressKeyBrake) and column 8 "1" or "2".
                                    if (itBreaks == true && (allLines[8] == "1" || allLines[8] == "2"))
                                    {

                                        var brakeAngle = car.Door((VehicleDoor)doorID).Angle;
                                        float addUp = 0;
                                        // Opens further by brakeSpeed per step until the door
                                        // reports fully open, the angle passes 359, or 250 steps.
                                        while (car.Door((VehicleDoor)doorID).Angle <= 359f)
                                        {
                                            Wait(20);
                                            car.Door((VehicleDoor)doorID).Angle = brakeAngle;
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (car.Door((VehicleDoor)doorID).isFullyOpen)
                                                break;
                                            if (addUp >= 250)
                                            {
                                                car.Door((VehicleDoor)doorID).Open();
                                                break;
                                            }
                                            addUp++;
                                        }

                                        // Column 20 sets the force, applied relative to the
                                        // vehicle along its Y axis once per tick while braking; a
                                        // negative value pushes along negative Y.
                                        float brakeForce = float.Parse(allLines[20], CultureInfo.InvariantCulture);
                                        GTA.Vector3 force = new GTA.Vector3(0.0f, brakeForce, 0.0f);
                                        car.ApplyForceRelative(force);

                                        // brkHelp tells the next non-braking tick that the assist
                                        // opened the door and it must be stepped back first.
                                        brkHelp = true;
                                        watcher = 0;
                                    }
                                    else
                                    {
                                        // After braking ends, the extra opening is stepped back by
                                        // brakeSpeed until the door no longer reports open or 250
                                        // steps pass, then brkHelp clears.
                                        if (brkHelp == true)
                                        {
                                            var closeAngle = car.Door((VehicleDoor)doorID).Angle;
                                            float addUp = 0;
                                            while (car.Door((VehicleDoor)doorID).Angle > 0f)
                                            {
                                                Wait(20);
                                                car.Door((VehicleDoor)doorID).Angle = closeAngle;
                                                closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!car.Door((VehicleDoor)doorID).isOpen)
                                                    break;
                                                if (addUp >= 250)
                                                {
                                                    car.Door((VehicleDoor)doorID).Close();
                                                    break;
                                                }
                                                addUp++;
                                            }

                                            brkHelp = false;
                                        }
                                        // The door is then set to keepRais, the last angle written
                                        // by an opening loop in whichever tick handler ran most
                                        // recently.
                                        car.Door((VehicleDoor)doorID).Angle = keepRais;
                                    }
                                }
                                else car.Door((VehicleDoor)doorID).Open();

                            }
                            else
                            {
                                // Brake ID with brake pedal 
                                if (allLines[8] == "1" || allLines[8] == "2")
                                {
                                    // Below the opening speed, rows with column 8 "1" or "2" close
                                    // by brakeSpeed steps; brakeSpeed holds the value stored the
                                    // last time the opening branch ran, or "200" before that.
                                    var watcher = car.Door((VehicleDoor)doorID).Angle;
                                    float niceTime = 0;
                                    while (car.Door((VehicleDoor)doorID).Angle > 0f)
                                    {
                                        Wait(20);
                                        car.Door((VehicleDoor)doorID).Angle = watcher;
                                        watcher -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        // Three exits, angle at or below 0.001, door no longer
                                        // open, or 350 steps (about seven seconds), and each ends
                                        // in Close.
                                        if (car.Door((VehicleDoor)doorID).Angle <= 0.001)
                                        {
                                            car.Door((VehicleDoor)doorID).Close();
                                            break;
                                        }
                                        if (!car.Door((VehicleDoor)doorID).isOpen)
                                        {
                                            car.Door((VehicleDoor)doorID).Close();
                                            break;
                                        }
                                        if (niceTime >= 350)
                                        {
                                            car.Door((VehicleDoor)doorID).Close();
                                            break;
                                        }
                                        niceTime++;
                                    }

                                }
                            }
                            // This test follows the open/close branch, so with column 2 "10" and
                            // column 3 "5", speed 12 opens, speed 7 runs only the brake closing,
                            // and speed 4 runs the brake closing and then this closing too.
                            if (car.Speed <= minSpd)
                            {
                                // Rows with column 8 "0" or "2" and stepping enabled step down by
                                // column 11; other rows close at once.
                                if ((allLines[8] == "0" || allLines[8] == "2") & allLines[12] == "1"){

                                    var watcher = car.Door((VehicleDoor)doorID).Angle;
                                    float d2 = 0;
                                    // At most 351 steps of 20 ms, about seven seconds, stopping
                                    // once the angle is one step or less.
                                    while (d2 <= 350)
                                    {
                                        Wait(20);
                                        car.Door((VehicleDoor)doorID).Angle = watcher;
                                        watcher -= float.Parse(allLines[11], CultureInfo.InvariantCulture);
                                        if (car.Door((VehicleDoor)doorID).Angle <= float.Parse(allLines[11], CultureInfo.InvariantCulture))
                                        {
                                            car.Door((VehicleDoor)doorID).Close();
                                            break;
                                        }
                                        d2++;
                                    }
                                }
                                else car.Door((VehicleDoor)doorID).Close();
                            }
                        }
                    }
                }
            }
        }
        // #####################################################################################################################
        // #####################################################################################################################
        // READ INI
        // #####################################################################################################################
        // #####################################################################################################################
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            // Both result fields are reset on each call, so a lookup that finds nothing returns
            // "NADA" rather than an earlier row.
            lineValue = "no";
            keyValue = "NADA";
            // The file is opened on every call, and most handlers call this on every tick;
            // FileMode.Open throws when the ini is missing.
            using (FileStream filestream = new FileStream(iniFilePath, FileMode.Open, System.IO.FileAccess.Read))
            using (StreamReader reader = new StreamReader(filestream))
            {
                Boolean found = false;

                // Ends at end of file; the break below leaves as soon as a row matches, so the
                // first matching row in file order wins.
                while ((line = reader.ReadLine()) != null & found == false)
                {
                    string colValue;

                    // Lines beginning with "#" are skipped, as are lines with no more than keyT
                    // fields, so the column read below always exists.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        string[] vehData = line.Split(',');
                        string verification;
                        // keyT 10 ignores which1 and requires column 10 to be "1"; any other keyT
                        // compares that column with which1, e.g. keyT 1 and "5" matches a row
                        // whose column 1 is "5".
                        if (keyT == 10)
                        {
                            colValue = vehData[10];
                            verification = "1";
                        }
                        else { colValue = vehData[keyT]; verification = which1; }

                        // Column 0 must equal the key exactly, as the caller's ToString of the
                        // model hash produced it, with no trimming.
                        if (vehData[0] == key && colValue == verification)
                        {
                            keyValue = line;
                            found = true;
                            break;
                        }
                        else keyValue = "NADA";
                        found = false;
                    }
                }

                reader.Close();
            }

            // Returns the whole unsplit line; callers split it on commas themselves.
            return keyValue;
        }

        // #####################################################################################################################
        // #####################################################################################################################
        // READ CONF
        // #####################################################################################################################
        // #####################################################################################################################
        public string ReadConfig(int keyT, string iniFilePath)
        {
            // An empty string is returned when no line starts with the requested number.
            string configValue = "";
            using (FileStream filestream = new FileStream(iniFilePath, FileMode.Open, System.IO.FileAccess.Read))
            using (StreamReader reader = new StreamReader(filestream))
            {
                Boolean found = false;
                while ((line = reader.ReadLine()) != null & found == false)
                {
                    // Matching on the number followed by ':' keeps entry 1 from matching a line
                    // that starts with "11:".
                    if (line.StartsWith(keyT + ":"))
                    {
                        // Only the text between the first and second ':' is kept: "2:F5" gives
                        // "F5"; it is not trimmed, so "2: F5" gives " F5", which never equals a
                        // key name.
                        string[] configLine = line.Split(':');
                        reader.Close();
                        configValue = configLine[1];
                        found = true;
                        break;
                    }
                }
                reader.Close();
            }

            return configValue;
        }

    }
}
