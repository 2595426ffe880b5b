/*
 * Moves vehicle doors according to per-model rows of the comma-separated moveDoors.ini, driven by
 * vehicle speed, headlights, the fly-attack game key and keys named in moveDoors.conf. On each
 * tick and key event, a handler looks up the row for the current vehicle's model hash through
 * ReadSettings, splits it on commas and reads flags, key names, speeds and angles by column index.
 * Door rows are found by column 1 equal to doorNumb, and light and brake rows by column 10 equal
 * to "1". Most movements are loops that change a door angle by a fixed step, Wait between steps
 * and stop at a target, an open or closed state or an iteration cap. Fields carry state between
 * handlers: bOn selects Auto or Manual, myKeyWatch passes key presses to MyKeyWatcher, and
 * itBreaks, brkHelp, bOpen and keepRais link the brake key, the manual keys and the auto tick.
 */
using System;
using System.Globalization;
using System.IO;
using GTA;
using GTA.Native;

namespace EPM_v1_5
{
    class EPM3 : Script
    {
        /// <summary>
        /// Raw ini row last returned by ReadSettings; every handler overwrites it before use, so
        /// its value only matters within one call.
        /// </summary>
        string vehLine;
        /// <summary>
        /// Door index from column 1, stored by GetKeypress for its closing sequence.
        /// </summary>
        public int door;

        /// <summary>
        /// Result slot of ReadSettings: the matched ini line, or "NADA" when no row matches.
        /// </summary>
        public string keyValue;
        public string lineValue;
        /// <summary>
        /// Line currently being read; ReadSettings and ReadConfig both use this one field.
        /// </summary>
        public string line;
        /// <summary>
        /// Last angle written by an opening loop; when the brake is not held, the auto tick sets
        /// the door back to this value after opening.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target angle kept as text: column 13 (or "200" when that is at most 0.0001) in the auto
        /// tick, column 25 in the propeller tick.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Angle change per step for brake movements, kept as text and parsed with the invariant
        /// culture; replaced from column 21 (or "200" when at most 0.0001) each time the auto tick
        /// reaches the open speed.
        /// </summary>
        public string brakeSpeed = "200";

        public string  keyHash;
        /// <summary>
        /// keyAut switches to Auto mode and keyMan to Manual; keyHash shows the model hash or debug
        /// line.
        /// </summary>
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
        /// Set by a manual open on a row with column 14 = "1"; it sends the same GetKeypress call
        /// into its closing branch, and the close clears it again.
        /// </summary>
        Boolean bOpen = false;
        /// <summary>
        /// Mode text: "Auto" enables ChopShopExample_Tick, while "Manual" lets GetKeypress act on
        /// rows whose column 19 is not "1".
        /// </summary>
        public string bOn = "Auto";
        /// <summary>
        /// True while the fly-attack game key is held, as sampled by PressKeyBrake each tick; the
        /// auto tick reads it to add the brake movement and force.
        /// </summary>
        public Boolean itBreaks = false;
        public Boolean brakePressed = false;
        /// <summary>
        /// Set after the auto tick applied a brake movement, so the next tick without the brake
        /// held retracts the door first.
        /// </summary>
        public Boolean brkHelp = false;
  
        /// <summary>
        /// Value that door rows must have in column 1; with 3, only rows whose column 1 is exactly
        /// "3" are found by the door handlers.
        /// </summary>
        public int doorNumb = 3;
        /// <summary>
        /// Passes state from the mode-2 key handlers to MyKeyWatcher: 0 at start, 1 while the raise
        /// key is down, 2 while the lower key is down, 3 after either is released.
        /// </summary>
        public int myKeyWatch = 0;

        /// <summary>
        /// Subscribes every tick and key handler, then reads the eleven configured key names.
        /// FileMode.Open throws when the file is missing, so without moveDoors.conf the constructor
        /// fails.
        /// </summary>
        public EPM3() //Initialize my script
        {
            Tick += GetLightsOnOff_Tick;
            Tick += PlanePropeller_Tick;
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;

            KeyDown += PlaneTrigger_KeyDown;
            KeyUp += PlaneTrigger_KeyUp;

            KeyDown += PlaneElevatorTrigger_KeyDown;
            KeyUp += PlaneElevatorTrigger_KeyUp;

            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;

            Tick += GetSpecialDoors;
            Tick += MyKeyWatcher;

            // Each call scans the conf file from its first line for the line starting with the
            // number and a colon; a number with no line leaves the key as an empty string.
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
        /// <summary>
        /// For mode-1 rows (column 23 = "1") whose column 25 is "3": any key first resets the door
        /// to the rest angle in column 24. The open key in column 4 then steps the angle up by
        /// column 11 every 20 ms until the game reports the door fully open or 250 steps pass, and
        /// closes it at that point. Example: rest 0 and step 5 write 0, 5, 10… Rows with column 12
        /// not "1" close the door at once.
        /// </summary>
        void PlaneTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                // The door row is re-read from the ini on every event; "NADA" means this model has
                // no row with column 1 equal to doorNumb.
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine!="NADA")
                {
                    string[] Data = vehLine.Split(',');
                    // The row needs at least 26 fields, since ReadSettings only guarantees more
                    // than two and column 25 is indexed here.
                    if(Data[23] == "1" & Data[25] =="3")
                    {
                        if (Convert.ToInt32(Data[1]) == doorNumb)
                        {
                            int intDoor = Convert.ToInt32(Data[1]);
                            veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                            if (e.Key.ToString() == Data[4])
                            {
                                float doorAngle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                                if (Data[12] == "1")
                                {
                                    int i = 0;
                                    while (!veh.Door((VehicleDoor)intDoor).isFullyOpen)
                                    {
                                        // Each step lasts about 20 ms, so the 250-step cap holds
                                        // this handler for at most about 5 seconds.
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                        doorAngle = doorAngle + float.Parse(Data[11], CultureInfo.InvariantCulture);
                                        // Reaching fully open ends the loop with Close(), so a
                                        // completed press leaves the door closed.
                                        if (veh.Door((VehicleDoor)intDoor).isFullyOpen)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Close();
                                            break;
                                        }
                                        if (i >= 250)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Close();
                                            break;
                                        }
                                        i++;
                                    }
                                }
                                else
                                {
                                    veh.Door((VehicleDoor)intDoor).Close();
                                }
                            }
                            else
                            {
                                veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For mode-1 rows (column 25 is not checked here), releasing any key returns the door to
        /// the rest angle in column 24. The open-key branch steps down by column 11 while the angle
        /// is above that rest angle, is capped at 250 steps, and ends on the rest angle either way.
        /// </summary>
        void PlaneTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1,doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine!="NADA")
                {
                    string[] Data = vehLine.Split(',');
                    if(Data[23] == "1")
                    {
                        if (Convert.ToInt32(Data[1]) == doorNumb)
                        {
                            int intDoor = Convert.ToInt32(Data[1]);
                            veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == Data[4])
                            {
                                float doorAngle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                                if (Data[12] == "1")
                                {
                                    int i = 0;
                                    while (veh.Door((VehicleDoor)intDoor).Angle > float.Parse(Data[24], CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                        doorAngle = doorAngle - float.Parse(Data[11], CultureInfo.InvariantCulture);
                                        if (i >= 250)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                                            break;
                                        }
                                        i++;
                                    }
                                }
                                else
                                {
                                    veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For mode-2 rows this only records which key went down; the movement runs in MyKeyWatcher
        /// on later ticks. Column 4 is the raise key (state 1) and column 5 the lower key (state
        /// 2). Any other key closes the door after it was set to the rest angle in column 24.
        /// </summary>
        void PlaneElevatorTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine!="NADA")
                {
                    string[] Data = vehLine.Split(',');
                    if( Data[23] == "2")
                    {
                        if (Convert.ToInt32(Data[1]) == doorNumb)
                        {
                            int intDoor = Convert.ToInt32(Data[1]);
                            veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                            if (e.Key.ToString() == Data[4])
                            {
                                myKeyWatch = 1;
                            }
                            else if (e.Key.ToString() == Data[5])
                            {
                                myKeyWatch = 2;
                            }
                            else
                            {
                                veh.Door((VehicleDoor)intDoor).Close();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Releasing either mode-2 key sets state 3, which MyKeyWatcher turns into a return to the
        /// rest angle; other keys leave the state unchanged.
        /// </summary>
        void PlaneElevatorTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Data = vehLine.Split(',');
                    if (Data[23] == "2")
                    {
                        if (Convert.ToInt32(Data[1]) == doorNumb)
                        {
                            if (e.Key.ToString() == Data[4])
                            {
                                myKeyWatch = 3;
                            }
                            if (e.Key.ToString() == Data[5])
                            {
                                myKeyWatch = 3;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs every tick and acts on myKeyWatch for mode-2 rows. Because states 1 and 2 last
        /// until key-up, each tick repeats a raise or lower loop from the current angle, so the
        /// door keeps moving while the key stays down. States 0 and 3 pin the door to the rest
        /// angle in column 24.
        /// </summary>
        void MyKeyWatcher(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Data = vehLine.Split(',');
                    if (Data[23] == "2")
                    {
                        if (Convert.ToInt32(Data[1]) == doorNumb)
                        {
                            int intDoor = Convert.ToInt32(Data[1]);
                            if (myKeyWatch == 0 | myKeyWatch == 3)
                            {
                                veh.Door((VehicleDoor)intDoor).Angle = float.Parse(Data[24], CultureInfo.InvariantCulture);
                            }
                            if (myKeyWatch == 1)
                            {
                                if (Data[12] == "1")
                                {
                                    // Raising starts from the current angle and adds column 11
                                    // every 20 ms. It ends with Open() once fully open or after
                                    // 250 steps, and ends without it when the angle passes 300.
                                    // The new angle is written only after both checks, so the step
                                    // that finds the door fully open is not applied.
                                    float doorAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                    int i = 0;
                                    while (veh.Door((VehicleDoor)intDoor).Angle <= 300)
                                    {
                                        Wait(20);
                                        doorAngle = doorAngle + float.Parse(Data[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).isFullyOpen)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            break;
                                        }
                                        if (i >= 250)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            break;
                                        }
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                        i++;
                                    }
                                }
                                else
                                {
                                    veh.Door((VehicleDoor)intDoor).Open();
                                }
                            }
                            if (myKeyWatch == 2)
                            {
                                // Lowering ignores column 12 and always steps: it subtracts column
                                // 11 every 20 ms and closes the door once the game no longer
                                // reports it open or after 250 steps.
                                float doorAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                int i = 0;
                                while (veh.Door((VehicleDoor)intDoor).Angle <= 300)
                                {
                                    Wait(20);
                                    doorAngle = doorAngle - float.Parse(Data[11], CultureInfo.InvariantCulture);
                                    if (!veh.Door((VehicleDoor)intDoor).isOpen)
                                    {
                                        veh.Door((VehicleDoor)intDoor).Close();
                                        break;
                                    }
                                    if (i >= 250)
                                    {
                                        veh.Door((VehicleDoor)intDoor).Close();
                                        break;
                                    }
                                    veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                    i++;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For mode-3 rows, each tick sweeps the door from angle 0 up to the angle in column 25,
        /// adding column 11 per step, and the next tick starts again from 0. Example: column 25 =
        /// 90 and column 11 = 10 write 0, 10, …, 90 and stop when the written angle reaches 90,
        /// which is ten steps. The counter check allows at most 251 steps.
        /// </summary>
        void PlanePropeller_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if(vehLine!="NADA")
                {
                    string[] Data = vehLine.Split(',');
                    int intDoor = Convert.ToInt32(Data[1]);

                    if(Data[23] == "3")
                    {
                        oeffnWinkl = Data[25];
                        float i = 0;
                        int n = 0;
                        while (veh.Door((VehicleDoor)intDoor).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                        {
                            // Wait(0) adds no fixed delay between steps, unlike the 20 ms used
                            // elsewhere, so the sweep advances as fast as the script is resumed.
                            Wait(0);
                            keepRais = i;
                            veh.Door((VehicleDoor)intDoor).Angle = i;
                            i = i + float.Parse(Data[11], CultureInfo.InvariantCulture);
                            if (veh.Door((VehicleDoor)intDoor).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) { break; }
                            if (n >= 250) { break; }
                            n++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each tick, while the player is entering or sitting in a vehicle whose door row has
        /// column 22 = "1", it sets the door in column 2 to the angle of the door in column 1, so
        /// the second door follows the first. Here column 2 is read as a door index, while the
        /// speed handlers read the same column as a speed.
        /// </summary>
        void GetSpecialDoors(object sender, EventArgs e)
        {
            if (Player.Character.isGettingIntoAVehicle)
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine!="NADA")
                {
                    string[] Data = vehLine.Split(',');
                    if(Data[22] == "1")
                    {
                        int intDoor = Convert.ToInt32(Data[1]);
                        int intDoor2 = Convert.ToInt32(Data[2]);
                        veh.Door((VehicleDoor)intDoor2).Angle = veh.Door((VehicleDoor)intDoor).Angle;
                    }
                }
            }
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if(vehLine!="NADA")
                {
                    string[] Data = vehLine.Split(',');
                    int intDoor = Convert.ToInt32(Data[1]);
                    int intDoor2 = Convert.ToInt32(Data[2]);
                    if(Data[22] == "1")
                    {
                        veh.Door((VehicleDoor)intDoor2).Angle = veh.Door((VehicleDoor)intDoor).Angle;
                    }
                }
            }
        }
        /// <summary>
        /// Uses the row found by column 10 = "1" rather than the door row, and acts only when
        /// column 16 is "1". With headlights on, a door below the angle in column 18 is raised by
        /// column 17 every 20 ms until it reaches that angle, and then Open() is called. With
        /// lights off, it is lowered by column 17 until the game no longer reports it open, and
        /// then closed. Example: angle 0, target 60 and step 15 write 0, 15, 30, 45, 60 and stop.
        /// </summary>
        void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Data = vehLine.Split(',');
                    if (Data[16] == "1")
                    {
                        if (veh.LightsOn)
                        {
                            if (Data[9] == "1")
                            {
                                // Debug text appears only when column 9 is "1" and is shown again
                                // on every tick while the lights stay on.
                                Game.DisplayText("LICHT: AN ");
                            }
                            int intDoor = Convert.ToInt32(Data[1]);
                            float rais = veh.Door((VehicleDoor)intDoor).Angle;
                            string lightsAngle = Data[18];

                            // Raising starts only when the door is below the light angle, so a
                            // door already at or past it is left as it is.
                            if (rais < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                int i = 0;
                                while (veh.Door((VehicleDoor)intDoor).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                {
                                    Wait(20);
                                    keepRais = rais;
                                    veh.Door((VehicleDoor)intDoor).Angle = rais;
                                    rais = rais + float.Parse(Data[17], CultureInfo.InvariantCulture);
                                    if (veh.Door((VehicleDoor)intDoor).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        veh.Door((VehicleDoor)intDoor).Open();
                                        break;
                                    }
                                    // This cap tests the running angle, not the counter i, so the
                                    // loop also ends once the next angle would reach 250.
                                    if (rais >= 250)
                                    {
                                        veh.Door((VehicleDoor)intDoor).Open();
                                        break;
                                    }
                                    i++;
                                }
                            }
                        }
                        else
                        {
                            if (Data[9] == "1")
                            {
                                Game.DisplayText("LICHT: AUS ");
                            }
                            int intDoor = Convert.ToInt32(Data[1]);

                            float inAbs = veh.Door((VehicleDoor)intDoor).Angle;
                            int i = 0;
                            // This runs on every tick while the lights are off; a door at angle 0
                            // or below skips the loop, so only the file lookup is repeated.
                            while (veh.Door((VehicleDoor)intDoor).Angle > 0)
                            {
                                Wait(20);
                                veh.Door((VehicleDoor)intDoor).Angle = inAbs;
                                inAbs = inAbs - float.Parse(Data[17], CultureInfo.InvariantCulture);
                                // The loop ends as soon as the game reports the door not open,
                                // which can be before the angle reaches 0.
                                if (!veh.Door((VehicleDoor)intDoor).isOpen)
                                {
                                    veh.Door((VehicleDoor)intDoor).Close();
                                    break;
                                }
                                if (i >= 250)
                                {
                                    veh.Door((VehicleDoor)intDoor).Close();
                                    break;
                                }
                                i++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Samples the fly-attack game key every tick and copies its state into itBreaks and
        /// brakePressed, but only for vehicles with a column-10 row; for other vehicles the flags
        /// keep their last value.
        /// </summary>
        void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Data = vehLine.Split(',');
                    // The key is polled rather than taken from key events, so the flags stay true
                    // for as long as the key is held.
                    if (Game.isGameKeyPressed(GameKey.VehicleFlyAttack))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (Data[9] == "1")
                        {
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
        void ReleaseKeyBrake(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1","./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Data = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (Data[9] == "1")
                        {
                            Game.DisplayText("Bremse: " + brakePressed);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Handles the three configured mode keys. The comparisons run in order, so when two config
        /// entries hold the same key name the later one wins (keyMan over keyAut, keyHash over
        /// both). Auto and Manual set bOn and show the mode. The keyHash key shows either the debug
        /// line (column 9 = "1") or the model hash string that ReadSettings compares with column 0,
        /// which is the value a new ini row needs.
        /// </summary>
        void ChopShopExample_KeyDown(object sender, KeyEventArgs e)
        {
            int keypress = 0;
            string state;
            if (e.Key.ToString() == keyAut) keypress = 1;
            if (e.Key.ToString() == keyMan) keypress = 2;
            if (e.Key.ToString() == keyHash) keypress = 3;
            // keypress stays 0 for any other key, and no case runs.
            switch (keypress)
            {
                case 1:
                    bOn = "Auto";
                    // The mode text stays on screen for 15000 ms; the debug line below shows the
                    // column-10 row, not the door row.
                    Game.DisplayText("EPM: AUTO",15000);
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle veh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1","./scripts/moveDoors.ini");
                        state = vehLine;
                        if(vehLine !="NADA")
                        {
                            string[] Data = vehLine.Split(',');
                            if (Data[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;
                case 2:
                    Game.DisplayText("EPM: MANUAL",15000);
                    bOn = "Manual";
                    break;
                case 3:
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle veh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1","./scripts/moveDoors.ini");
                        state = vehLine;
                        if(vehLine !="NADA")
                        {
                            string[] Data = vehLine.Split(',');
                            if(Data[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                // Shows the same hash string used as the key in ReadSettings, so
                                // an ini row can be written for this model.
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(),15000);
                            }
                        }
                        else
                        {
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(),15000);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Manual door keys for door rows whose column 8 is "0" or "2" and whose column 6 is "1";
        /// in Auto mode it acts only when column 19 is "1". The open key (column 4) opens the door,
        /// and the close key (column 5) closes it when the speed is at or below column 2. With
        /// column 14 = "1", the close key also opens, bOpen is set, and the same call waits column
        /// 15 seconds and then closes regardless of speed.
        /// </summary>
        void GetKeypress(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if(vehLine!="NADA")
                {
                    string[] Data = vehLine.Split(',');
                    // | and & on bools evaluate both operands; with plain string comparisons as
                    // operands, the result matches || and &&.
                    if ((Data[8] == "0" | Data[8] == "2") & Data[6] == "1")
                    {
                        if (bOn == "Manual" | Data[19] == "1")
                        {
                            if (e.Key.ToString() == Data[4] | (Data[14] == "1" & e.Key.ToString() == Data[5]))
                            {
                                int intDoor = Convert.ToInt32(Data[1]);
                                // Animated opening starts at one step (column 11), not at the
                                // current angle, adds a step every 20 ms until fully open or 250
                                // steps, and finishes with Open().
                                float doorAngle = float.Parse(Data[11], CultureInfo.InvariantCulture);
                                if (Data[12] == "1")
                                {
                                    int i = 0;
                                    while (!veh.Door((VehicleDoor)intDoor).isFullyOpen)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                        doorAngle = doorAngle + float.Parse(Data[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).isFullyOpen)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            if (Data[14] == "1") { bOpen = true; }
                                            break;
                                        }
                                        if (i >= 250)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            if (Data[14] == "1") { bOpen = true; }
                                            break;
                                        }
                                        i++;
                                    }
                                }
                                else
                                {
                                    veh.Door((VehicleDoor)intDoor).Open();
                                    if (Data[14] == "1") { bOpen = true; }
                                }
                            }
                            // bOpen was set just above when column 14 is "1", so the same key
                            // press goes on into closing.
                            if (e.Key.ToString() == Data[5] | bOpen)
                            {
                                door = Convert.ToInt32(Data[1]);
                                // Here column 2 is the speed limit for manual closing, while the
                                // auto tick reads column 2 as its open speed and column 3 as its
                                // close speed.
                                float closeSpeed = float.Parse(Data[2], CultureInfo.InvariantCulture);
                                if (veh.Speed <= closeSpeed | Data[14] == "1")
                                {
                                    if (Data[14] == "1")
                                    {
                                        // Column 15 holds whole seconds; for example, "3" waits
                                        // 3000 ms before closing. int.Parse uses the current
                                        // culture, unlike the float columns.
                                        int delay = int.Parse(Data[15]) * 1000;
                                        Wait(delay);
                                    }
                                    if (Data[12] == "1")
                                    {
                                        // Steps down from the current angle by column 11 every 20
                                        // ms and closes once the written angle is at or below one
                                        // step, with a cap of 151 steps. Example: angle 40 and
                                        // step 10 write 40, 30, 20, 10 and then close.
                                        float doorAngle = veh.Door((VehicleDoor)door).Angle;
                                        int i = 0;
                                        while (i <= 150)
                                        {
                                            Wait(20);
                                            veh.Door((VehicleDoor)door).Angle = doorAngle;
                                            doorAngle = doorAngle - float.Parse(Data[11], CultureInfo.InvariantCulture);
                                            if (veh.Door((VehicleDoor)door).Angle <= float.Parse(Data[11], CultureInfo.InvariantCulture))
                                            {
                                                veh.Door((VehicleDoor)door).Close();
                                                if (Data[14] == "1")
                                                {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                            i++;
                                        }
                                    }
                                    else
                                    {
                                        veh.Door((VehicleDoor)door).Close();
                                        if (Data[14] == "1")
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
        /// <summary>
        /// Speed-driven movement in Auto mode for door rows with column 7 = "1". At or above the
        /// open speed in column 2, the door opens toward the target angle; while the brake key is
        /// held on rows with column 8 = "1" or "2", it opens further and a force is applied. Below
        /// the open speed, those same rows retract the door. At or below the close speed in column
        /// 3, the door is closed. Example: open 20 and close 10 open the door at 25 and close it at
        /// 5.
        /// </summary>
        void ChopShopExample_Tick(object sender, EventArgs e)
        {
            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {

                    Vehicle veh = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                    if (vehLine != "NADA")
                    {
                        string[] Data = vehLine.Split(',');
                        int intDoor = Convert.ToInt32(Data[1]);
                        float openSpeed = float.Parse(Data[2], CultureInfo.InvariantCulture);
                        float closeSpeed = float.Parse(Data[3], CultureInfo.InvariantCulture);

                        if (Data[7] == "1")
                        {
                            if (veh.Speed >= openSpeed)
                            {
                                // A column-13 target at or below 0.0001 falls back to 200; the
                                // same rule sets brakeSpeed to 200 for column 21.
                                if (float.Parse(Data[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = 200.ToString();
                                }
                                else
                                {
                                    oeffnWinkl = Data[13];
                                }

                                if (float.Parse(Data[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = 200.ToString();
                                }
                                else
                                {
                                    brakeSpeed = Data[21];
                                }
                                float startAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                if (Data[12] == "1")
                                {
                                    // Opening starts from the current angle, so a door already
                                    // past the target skips the loop and only the brake logic
                                    // below acts.
                                    float doorAngle = startAngle;
                                    int i = 0;
                                    while (veh.Door((VehicleDoor)intDoor).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        // keepRais holds the last written angle, so the no-brake
                                        // branch below can restore the door to it.
                                        keepRais = doorAngle;
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                        doorAngle = doorAngle + float.Parse(Data[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) { break; }
                                        if (i >= 250)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            break;
                                        }
                                        i++;
                                    }
                                    brkHelp = false;
                                    // Brake branch: column 8 is "1" or "2" and PressKeyBrake saw
                                    // the key held. The door is pushed further by brakeSpeed every
                                    // 20 ms until the game reports it fully open, its angle passes
                                    // 359, or 250 steps pass.
                                    if (itBreaks & (Data[8] =="1"| Data[8] == "2"))
                                    {
                                        float brakeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                        int ii = 0;
                                        while (veh.Door((VehicleDoor)intDoor).Angle <= 359)
                                        {
                                            Wait(20);
                                            veh.Door((VehicleDoor)intDoor).Angle = brakeAngle;
                                            brakeAngle = brakeAngle + float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (veh.Door((VehicleDoor)intDoor).isFullyOpen) { break; }
                                            if (ii >= 250)
                                            {
                                                veh.Door((VehicleDoor)intDoor).Open();
                                                break;
                                            }
                                            ii++;
                                        }
                                        // Column 20 goes into the Y component of a force relative
                                        // to the vehicle; this runs once per tick while the brake
                                        // is held.
                                        float brakeForce = float.Parse(Data[20], CultureInfo.InvariantCulture);
                                        Vector3 force = new Vector3(0, brakeForce, 0);
                                        veh.ApplyForceRelative(force);
                                        brkHelp = true;
                                        startAngle = 0;
                                    }
                                    else
                                    {
                                        // When the brake was used on an earlier tick and is now
                                        // released, the door is lowered by brakeSpeed until the
                                        // game reports it closed or 250 steps pass, and then
                                        // brkHelp is cleared.
                                        if (brkHelp)
                                        {
                                            float closeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                            int iii = 0;
                                            while (veh.Door((VehicleDoor)intDoor).Angle > 0)
                                            {
                                                Wait(20);
                                                veh.Door((VehicleDoor)intDoor).Angle = closeAngle;
                                                closeAngle = closeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!veh.Door((VehicleDoor)intDoor).isOpen)
                                                {
                                                    break;
                                                }
                                                if (iii >= 250)
                                                {
                                                    veh.Door((VehicleDoor)intDoor).Close();
                                                    break;
                                                }
                                                iii++;
                                            }
                                            brkHelp = false;
                                        }
                                        // After any brake retraction, the door is set back to
                                        // keepRais, the last angle the opening loop wrote, so it
                                        // rests at the opened angle rather than closed.
                                        veh.Door((VehicleDoor)intDoor).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    // Rows with column 12 not "1" open fully at once.
                                    veh.Door((VehicleDoor)intDoor).Open();
                                }
                            }
                            else
                            {
                                // Below the open speed, brake rows retract the door by brakeSpeed
                                // per step. The loop stops at 0.001 or less, when the door is not
                                // open, or after 351 steps. brakeSpeed keeps the value from the
                                // last tick at open speed, or its initial "200".
                                if(Data[8] =="1"|  Data[8] == "2")
                                {
                                    float inAbs = veh.Door((VehicleDoor)intDoor).Angle;
                                    int i = 0;
                                    while (veh.Door((VehicleDoor)intDoor).Angle > 0)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = inAbs;
                                        inAbs = inAbs - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).Angle <= 0.001)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Close();
                                            break;
                                        }
                                        if (!veh.Door((VehicleDoor)intDoor).isOpen)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Close();
                                            break;
                                        }
                                        if (i >= 350)
                                        {
                                            veh.Door((VehicleDoor)intDoor).Close();
                                            break;
                                        }
                                        i++;
                                    }
                                }
                            }
                            // This check runs after both branches, so when the close speed is at
                            // least the open speed, a door can be opened and closed again in the
                            // same tick.
                            if (veh.Speed <= closeSpeed)
                            {
                                // Rows with column 8 = "0" or "2" and column 12 = "1" close step
                                // by step, subtracting column 11 until the angle is at or below
                                // one step, with a cap of 351 steps. Any other row closes at once.
                                if ((Data[8] == "0"|Data[8] == "2") & Data[12] == "1")
                                {
                                    float closeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                    int i = 0;
                                    while (i <= 350)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = closeAngle;
                                        closeAngle = closeAngle - float.Parse(Data[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).Angle <= float.Parse(Data[11], CultureInfo.InvariantCulture))
                                        {
                                            veh.Door((VehicleDoor)intDoor).Close();
                                            break;
                                        }
                                        i++;
                                    }
                                }
                                else
                                {
                                    veh.Door((VehicleDoor)intDoor).Close();
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first non-comment line whose column 0 equals key and whose column keyT
        /// equals which1, or "NADA" when none matches. With keyT 10, which1 is ignored and column
        /// 10 must be "1". Example: key "12345", keyT 1 and which1 "3" match "12345,3,…" but not
        /// "12345,4,…". The file is reopened on every call, so edits to it apply on the next tick.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(fs))
            {
                bool found = false;
                while ((line = reader.ReadLine()) != null && !found)
                {
                    // Lines starting with "#" and lines with keyT or fewer fields are skipped,
                    // which keeps vehData[keyT] in range; higher columns that callers read are not
                    // checked.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        string[] vehData = line.Split(',');
                        string colValue;
                        if (keyT == 10)
                        {
                            colValue = vehData[10];
                            which1 = "1";
                        }
                        else
                        {
                            colValue = vehData[keyT];
                        }
                        // The comparison is exact and case-sensitive, so a space after a comma
                        // keeps a row from matching.
                        if (vehData[0] == key && colValue == which1)
                        {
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
                reader.Close();
            }
            return keyValue;
        }
        ///////////////////////////////////////////////////////////////////////////////////////////////
        public string ReadConfig(int keyT, string iniFilePath)
        {
            // Returns the text between the first and second colon of the first line that starts
            // with keyT and a colon, or an empty string when no line does. Example: keyT 2 and the
            // line "2:F8" give "F8". The colon in the prefix keeps keyT 1 from matching a line
            // that begins with "10:".
            string configValue = "";
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(fs))
            {
                bool found = false;
                while ((line = reader.ReadLine()) != null && !found)
                {
                    if (line.StartsWith(keyT + ":"))
                    {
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
