/*
 * Moves vehicle doors by rules kept per vehicle model in ./scripts/moveDoors.ini. Tick and key
 * handlers find the ini line for the current vehicle's model hash and split it on commas. They
 * then either step a door's angle in small increments with Wait pauses between steps, or snap it
 * with Open() and Close(). The constructor subscribes every handler and loads key names from
 * ./scripts/moveDoors.conf, and ChopShopExample_KeyDown switches bOn between "Auto" and "Manual",
 * which gates the speed-driven tick and the manual key handler. Handlers share fields:
 * PressKeyBrake sets itBreaks for the auto tick, the elevator key handlers set myKeyWatch for
 * MyKeyWatcher, and several opening loops write keepRais and oeffnWinkl. The ini is reopened and
 * scanned on every lookup, so edits to it take effect the next time a handler runs.
 */
using System;
using System.Globalization;
using GTA;
using System.IO;
using GTA.Native;

namespace EPM_v1_5
{
    /// <summary>
    /// Does its work inside the Tick and key handlers subscribed in the constructor. A handler's
    /// Wait loop holds that handler until the door animation it started has finished or has hit its
    /// pass cap.
    /// </summary>
    class EPM1 : Script
    {
        /// <summary>
        /// Holds the result of the most recent ReadSettings call, or "NADA". Every handler
        /// overwrites it and splits it right away, so no handler depends on the value another one
        /// left behind.
        /// </summary>
        string vehLine; //Vehicle line in the ini
        /// <summary>
        /// Written by the close path of GetKeypress with the door index from column 1 of the
        /// matched line.
        /// </summary>
        public int door = 0;
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// Holds the last angle written by the opening loops in ChopShopExample_Tick,
        /// GetLightsOnOff_Tick and PlanePropeller_Tick. ChopShopExample_Tick writes this value back
        /// onto its door when the brake branch is not taken, so a value left by another handler can
        /// end up on that door.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target opening angle kept as text. The auto tick sets it from column 13, or "200" when
        /// that column is zero. The propeller tick sets it from column 25.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Step per pass, as text, for brake opening and for closing below the opening speed. It
        /// keeps "200" until the opening branch of ChopShopExample_Tick has run once.
        /// </summary>
        public string brakeSpeed = "200";
        bool bOpen = false;
        /// <summary>
        /// Only ChopShopExample_KeyDown changes this value. "Auto" lets ChopShopExample_Tick run.
        /// "Manual" enables GetKeypress, which column 19 "1" can also do.
        /// </summary>
        public string bOn = "Auto";
        /// <summary>
        /// Filled from conf entries 1 to 11 in the order listed here. These are compared with
        /// KeyEventArgs.Key.ToString(), so each entry must be spelled as that key's enum name.
        /// </summary>
        public string keyHash, keyAut, keyMan, keyRolL, keyRolR, keyPitD, keyPitU, keyLift, keySink, keyYawL, keyYawR;
//Pressing the brake settings
        public bool itBreaks = false;
        /// <summary>
        /// PressKeyBrake sets this together with itBreaks on every tick that has a matching line;
        /// ChopShopExample_Tick reads itBreaks rather than this field.
        /// </summary>
        public bool brakePressed = false;
        public bool brkHelp = false;
        //Plane door open close trigger
        public int doorNumb = 1;
        /// <summary>
        /// Set by the elevator key handlers and read on each tick by MyKeyWatcher. It starts at 0;
        /// 1 means the open key is down, 2 means the close key is down, and 3 means one of those
        /// keys was released.
        /// </summary>
        public int myKeyWatch = 0;

        /// <summary>
        /// Subscribes every handler and then reads eleven key names. A missing conf file makes the
        /// FileStream constructor inside ReadConfig throw here. A missing entry leaves that key as
        /// an empty string, which the key comparisons never match.
        /// </summary>
        public EPM1()
        {
            //Vehicle lights on off doors controll
            this.Tick += new EventHandler(GetLightsOnOff_Tick);

            //Plane trigger
            this.Tick += new EventHandler(PlanePropeller_Tick);
            //Full automatic operation
            this.Tick += new EventHandler(ChopShopExample_Tick);
            // Polls the game's brake control on each tick so that ChopShopExample_Tick can read
            // itBreaks.
            this.Tick += new EventHandler(PressKeyBrake);
            this.KeyDown += new KeyEventHandler(PlaneTrigger_KeyDown);
            this.KeyUp += new KeyEventHandler(PlaneTrigger_KeyUp);
            this.KeyDown += new KeyEventHandler(PlaneElevatorTrigger_KeyDown);
            this.KeyUp += new KeyEventHandler(PlaneElevatorTrigger_KeyUp);
            this.KeyDown += new KeyEventHandler(ChopShopExample_KeyDown);//Key commands
            this.KeyDown += new KeyEventHandler(GetKeypress);
            this.Tick += new EventHandler(GetSpecialDoors);
            this.Tick += new EventHandler(MyKeyWatcher);
            // ReadConfig returns the text after "1:" on the first conf line that begins with it,
            // so a line "1:F9" gives "F9".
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
        /// Handles lines whose column 23 is "1" and column 25 is "3". Each key press puts the door
        /// at the column-24 rest angle. The column-4 key then sweeps the door upward from that
        /// angle by column 11 every 20 ms. Once the door reports fully open, or after 251 passes,
        /// it is closed with Close(), so the door swings up and snaps back.
        /// </summary>
        void PlaneTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                // The door column must equal doorNumb, which starts at 1. ReadSettings returns the
                // first line for this model whose column 1 matches, so any later line for the same
                // model with another door number is not used here.
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                // ReadSettings returns the literal "NADA" when no line matched the model and
                // column.
                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    // Index 25 is read, so a matched line needs at least 26 comma-separated
                    // fields. The bool '&' evaluates both sides, so a shorter line throws even
                    // when column 23 is not "1".
                    if ((keySplit[23].ToString() == "1") & (keySplit[25].ToString() == "3"))
                    {
                            if (Convert.ToInt32(keySplit[1]) == doorNumb)
                            {
                                //get for the number =doornumb
                                int doors = Convert.ToInt32(keySplit[1]);
                                // The rest angle is parsed with the invariant culture, so the ini
                                // must write decimals with a '.' point.
                                v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);

                                if (e.Key.ToString() == keySplit[4])
                                {
                                    float openAngle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);

                                    if (keySplit[12] == "1")
                                    {
                                        // Example: with a rest angle of 10 and a step of 5, the
                                        // angles written are 10, 15, 20 and so on, one every 20
                                        // ms, until the game reports the door fully open.
                                        for (float i = 0; !v.Door((VehicleDoor)doors).isFullyOpen; i++)
                                        {
                                            {
                                                Wait(20);
                                                v.Door((VehicleDoor)doors).Angle = openAngle;
                                                openAngle = openAngle + float.Parse(keySplit[11], CultureInfo.InvariantCulture);
                                                if (v.Door((VehicleDoor)doors).isFullyOpen)
                                                {
                                                    v.Door((VehicleDoor)doors).Close();
                                                    break;
                                                }

                                                // Caps the sweep at 251 passes, which at 20 ms each
                                                // is about five seconds, in case the door never
                                                // reports fully open.
                                                if (i >= 250)
                                                {
                                                    v.Door((VehicleDoor)doors).Close();
                                                    break;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // When column 12 is not "1", the open key closes the door
                                        // straight away instead of sweeping it.
                                        v.Door((VehicleDoor)doors).Close();
                                    }
                                }

                                else
                                {
                                    // Any other key returns the door to the column-24 rest angle.
                                    v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);
                                }
                            }                    

                    }
                }
            }
        }


        /// <summary>
        /// On key release for column 23 "1" lines, steps the door down from the rest angle by
        /// column 11 while its reported angle stays above the column-24 value. Any other released
        /// key sets the rest angle directly. Unlike the key-down handler, it does not check column
        /// 25.
        /// </summary>
        void PlaneTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    if (keySplit[23].ToString() == "1")
                    {
                        if (Convert.ToInt32(keySplit[1]) == doorNumb)
                        {
                            //get for the number =doornumb
                            int doors = Convert.ToInt32(keySplit[1]);
                            // The door is set to the rest angle before the loop. The loop body
                            // therefore runs only if the game then reports an angle above that
                            // value.
                            v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == keySplit[4])
                            {
                                float closeAngle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);

                                if (keySplit[12] == "1")
                                {
                                    for (float i = 0; v.Door((VehicleDoor)doors).Angle > float.Parse(keySplit[24], CultureInfo.InvariantCulture); i++)
                                    {
                                        {
                                            Wait(20);
                                            v.Door((VehicleDoor)doors).Angle = closeAngle;
                                            closeAngle = closeAngle - float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                            // After 251 passes the door is put back at the rest
                                            // angle and the loop ends.
                                            if (i >= 250)
                                            {
                                                v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);
                                                break;
                                            }

                                        }
                                    }

                                }
                                else
                                {
                                    v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);
                                }
                            }

                            else
                            {
                                v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);
                            }
                        }                   
                    }
                }
            }
        }

        /// <summary>
        /// For column 23 "2" lines, turns key presses into a state for MyKeyWatcher instead of
        /// moving the door here. The column-4 key sets 1, the column-5 key sets 2, and any other
        /// key closes the door. Every press first resets the door to the column-24 rest angle.
        /// </summary>
        void PlaneElevatorTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    if (keySplit[23].ToString() == "2")
                    {
                        
                            if (Convert.ToInt32(keySplit[1]) == doorNumb)
                            {
                                //get for the number =doornumb
                                int doors = Convert.ToInt32(keySplit[1]);
                                v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);

                                if (e.Key.ToString() == keySplit[4])
                                {
                                    myKeyWatch = 1;

                                }

                                else if (e.Key.ToString() == keySplit[5])
                                {
                                    myKeyWatch = 2;
                                }
                                else
                                {
                                    v.Door((VehicleDoor)doors).Close();
                                }
                            }
                        }
                    
                }
            }
        }

        /// <summary>
        /// Releasing either configured key sets myKeyWatch to 3, which makes MyKeyWatcher hold the
        /// rest angle again. Other keys leave the state as it was.
        /// </summary>
        void PlaneElevatorTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    if (keySplit[23].ToString() == "2")
                    {
                        
                            if (Convert.ToInt32(keySplit[1]) == doorNumb)
                            {
                                //get for the number =doornumb

                                if (e.Key.ToString() == keySplit[4])
                                {
                                    myKeyWatch = 3;

                                }

                                if (e.Key.ToString() == keySplit[5])
                                {
                                    myKeyWatch = 3;
                                }
                            }
                        }
                    
                }
            }
        }

        /// <summary>
        /// Runs on each tick for column 23 "2" lines and acts on myKeyWatch. A value of 0 or 3 pins
        /// the door at the column-24 rest angle, 1 steps it open and 2 steps it closed. myKeyWatch
        /// stays at 1 or 2 until key up, so the step loop starts again on every tick while the key
        /// is held.
        /// </summary>
        void MyKeyWatcher(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    if (keySplit[23].ToString() == "2")
                    {
                        
                            if ((Convert.ToInt32(keySplit[1]) == doorNumb))
                            {
                                //get for the number =doornumb
                                int doors = Convert.ToInt32(keySplit[1]);
                                if (myKeyWatch == 0 | myKeyWatch == 3 )
                                {
                                   v.Door((VehicleDoor)doors).Angle = float.Parse(keySplit[24], CultureInfo.InvariantCulture);
                                }

                                if (myKeyWatch == 1) //Open
                                {
                                    if (keySplit[12] == "1")
                                    {
                                        // Starts from the door's current angle, so each new tick
                                        // carries on from where the previous one stopped.
                                        float openAngle = v.Door((VehicleDoor)doors).Angle;

                                        // Each pass adds column 11 while the reported angle is at
                                        // most 300. The loop ends with Open() once the door is
                                        // fully open or after 251 passes. Example: from 20 with a
                                        // step of 4, the angles written are 24, 28, 32 and so on.
                                        for (float i = 0; v.Door((VehicleDoor)doors).Angle <= 300; i++)
                                        {
                                            {
                                                Wait(20);
                                                openAngle = openAngle + float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                                if (v.Door((VehicleDoor)doors).isFullyOpen)
                                                {
                                                    v.Door((VehicleDoor)doors).Open();
                                                    break;
                                                }
                                                if (i >= 250)
                                                {
                                                    v.Door((VehicleDoor)doors).Open();
                                                    break;
                                                }
                                                else
                                                {
                                                    v.Door((VehicleDoor)doors).Angle = openAngle;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Without stepping in column 12, the open state snaps the
                                        // door open on every tick.
                                        v.Door((VehicleDoor)doors).Open();
                                    }
                                }

                                // Closing is stepwise whatever column 12 holds. Each pass
                                // subtracts column 11 from the starting angle and writes the
                                // result. The loop finishes with Close() once the door reports not
                                // open, or after 251 passes.
                                if (myKeyWatch == 2) //Close
                                {
                                    float closeAngle = v.Door((VehicleDoor)doors).Angle;

                                    for (float i = 0; v.Door((VehicleDoor)doors).Angle <= 300; i++)
                                    {
                                        {
                                            Wait(20);
                                            closeAngle = closeAngle - float.Parse(keySplit[11], CultureInfo.InvariantCulture);
                                            if (!v.Door((VehicleDoor)doors).isOpen)
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
                                            }

                                            if (i >= 250)
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
                                            }
                                            else
                                            {
                                                v.Door((VehicleDoor)doors).Angle = closeAngle;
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
        /// For column 23 "3" lines, sweeps the door from angle 0 up to the column-25 angle on every
        /// tick, with a 1 ms pause per step. The door therefore runs through its range again and
        /// again while the player stays in the vehicle. Column 2 serves here as a pass limit: when
        /// the pass count reaches it, the door is closed.
        /// </summary>
        void PlanePropeller_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    // Column 1 is converted before the type check. Every matched line must
                    // therefore have an integer door column, even when it is not a propeller line.
                    int doors = Convert.ToInt32(keySplit[1]);

                    //Plane Propeller Doors START

                    if (keySplit[23].ToString() == "3")
                    {
                        oeffnWinkl = keySplit[25];
                        float openAngle = 0;
                        // Example: with a column-25 angle of 90 and a step of 30, the angles
                        // written are 0, 30, 60 and 90. The sweep stops once the door reports at
                        // least 90.
                        for (float i = 0; v.Door((VehicleDoor)doors).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++)
                        {
                            {
                                Wait(1);
                                // Writes each step into the shared keepRais, which
                                // ChopShopExample_Tick may later put back onto its door.
                                keepRais = openAngle;
                                v.Door((VehicleDoor)doors).Angle = openAngle;
                                openAngle = openAngle + float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                if (v.Door((VehicleDoor)doors).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                {
                                    break;
                                }
                                // Example: with column 2 at 5, the sixth pass (i = 5) closes the
                                // door and ends the sweep.
                                if (i >= float.Parse(keySplit[2], CultureInfo.InvariantCulture))
                                {
                                    v.Door((VehicleDoor)doors).Close();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// When column 22 is "1", copies the angle of the column-1 door onto the column-2 door on
        /// every tick. It does this both while the player is getting into a vehicle and once
        /// inside, so a second door follows the first. This handler reads column 2 as a door index,
        /// while the speed handlers read the same column as a speed.
        /// </summary>
        void GetSpecialDoors(object sender, EventArgs e)
        {
            if (Player.Character.isGettingIntoAVehicle)
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {

                    String[] keySplit = vehLine.Split(',');
                    if (keySplit[22] == "1")
                    {

                        int doors = Convert.ToInt32(keySplit[1]);
                        int doors2 = Convert.ToInt32(keySplit[2]);
                        v.Door((VehicleDoor)doors2).Angle = v.Door((VehicleDoor)doors).Angle;


                    }
                }
            }

            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {

                    String[] keySplit = vehLine.Split(',');
                    // Both door indices are converted before the flag check. In this branch,
                    // column 2 must therefore be an integer even on lines that do not mirror
                    // doors, because Convert.ToInt32 throws on a value like "4.5".
                    int doors = Convert.ToInt32(keySplit[1]);
                    int doors2 = Convert.ToInt32(keySplit[2]);
                    if (keySplit[22] == "1")
                    {

                        v.Door((VehicleDoor)doors2).Angle = v.Door((VehicleDoor)doors).Angle;


                    }
                }

            }



        }



        /// <summary>
        /// Uses the model's line whose column 10 is "1" and, when column 16 is "1", ties the
        /// column-1 door to the headlights. With lights on, the door rises in column-17 steps until
        /// it reaches at least the column-18 angle; with lights off, it is lowered to 0. Both
        /// branches skip the loop once the door is already past its target, so repeated ticks leave
        /// it still.
        /// </summary>
        void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                // For column 10, ReadSettings forces the match value to "1" itself, so the third
                // argument here does not choose the line.
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');
                    if (keySplit[16] == "1")
                    {

                        
                            if (v.LightsOn)
                            {
                                {
                                    if (keySplit[9] == "1")
                                    {
                                        // Column 9 "1" shows a status text for the lights-on case.
                                        GTA.Game.DisplayText("LICHT: AN ");
                                    }
                                    int doors = Convert.ToInt32(keySplit[1]);
                                    float doorAngle = v.Door((VehicleDoor)doors).Angle;
                                    string lightsAngle = keySplit[18];
                                    if (doorAngle < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        // Example: door at 10, column 18 at 45, column 17 at 10.
                                        // The angles written are 10, 20, 30, 40 and 50; after 50
                                        // the door reports at least 45, so Open() is called.
                                        for (float i = 0; v.Door((VehicleDoor)doors).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture); i++)
                                        {
                                            {
                                                Wait(20);
                                                keepRais = doorAngle;
                                                v.Door((VehicleDoor)doors).Angle = doorAngle;
                                                doorAngle = doorAngle + float.Parse(keySplit[17], CultureInfo.InvariantCulture);

                                                if (v.Door((VehicleDoor)doors).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                                {
                                                    v.Door((VehicleDoor)doors).Open();
                                                    break;
                                                }
                                                // This cap tests the angle being built rather than
                                                // the pass count, so the loop ends once that angle
                                                // reaches 250.
                                                if (doorAngle >= 250)
                                                {
                                                    v.Door((VehicleDoor)doors).Open();
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            else
                            {
                                {
                                    if (keySplit[9] == "1")
                                    {
                                        GTA.Game.DisplayText("LICHT: AUS ");
                                    }

                                            int doors = Convert.ToInt32(keySplit[1]);
                                    float closeAngle = v.Door((VehicleDoor)doors).Angle;
                                    // Lowers the door by column 17 every 20 ms while its angle is
                                    // above 0.
                                    for (float i = 0; v.Door((VehicleDoor)doors).Angle > 0; i++)
                                    {
                                        {
                                            Wait(20);
                                            v.Door((VehicleDoor)doors).Angle = closeAngle;
                                            closeAngle = closeAngle - float.Parse(keySplit[17], CultureInfo.InvariantCulture);

                                            // Stops as soon as the game reports the door not open,
                                            // closing it fully.
                                            if (!v.Door((VehicleDoor)doors).isOpen)
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
                                            }
                                            // Caps the lowering at 251 passes.
                                            if (i >= 250)
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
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
        /// On each tick, while the player is in a vehicle that has a column-10 line, copies the
        /// game's brake control state into itBreaks and brakePressed. Outside a vehicle, or with no
        /// matching line, both flags keep their last values.
        /// </summary>
        void PressKeyBrake(object sender, EventArgs e)
    {
        if (Player.Character.isInVehicle())
        {
            Vehicle v = Player.Character.CurrentVehicle;
            vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); //Read the braking settings
            //modelname, Value in Line[x], which???, FilePath
            if (vehLine != "NADA")
            {
                String[] keySplit = vehLine.Split(',');
                // Checks the game's brake control rather than a particular keyboard key, so any
                // input bound to braking counts.
                if (Game.isGameKeyPressed(GTA.GameKey.Brake))
                {

                    itBreaks = true;
                    brakePressed = true;
                    if (keySplit[9] == "1")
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


        /// <summary>
        /// Clears both brake flags when given a key event for the key named "Down". Column 9 "1"
        /// shows the new state.
        /// </summary>
        void ReleaseKeyBrake(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); //Read the braking settings
                //modelname, Value in Line[x], which???, FilePath
                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (keySplit[9] == "1")
                        {
                            GTA.Game.DisplayText("Bremse: " + brakePressed);
                        }
                    }

                }


            }

        }


        /// <summary>
        /// Maps the configured keys to a mode change or a status display. The three ifs run in
        /// order, so if one key is set for several actions the later one wins: keyHash over keyMan
        /// over keyAut.
        /// </summary>
        void ChopShopExample_KeyDown(object sender, KeyEventArgs e)
        {
            int keypress = 0;

            if (e.Key.ToString() == keyAut) keypress = 1;
            if (e.Key.ToString() == keyMan) keypress = 2;
            if (e.Key.ToString() == keyHash) keypress = 3;


            // A key that matches none of the three leaves keypress at 0, and no case runs.
            switch (keypress) //State Change
            {
                // Switches to "Auto" even when the player is on foot. In a vehicle whose column-10
                // line has column 9 "1", it also shows speed, mode and the raw line.
                case 1:
                    {
                        bOn = "Auto";
                        GTA.Game.DisplayText("EPM: AUTO", 15000);
                        if (Player.Character.isInVehicle())
                        {
                            Vehicle v = Player.Character.CurrentVehicle;
                            vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); //Read the braking settings
                            string state = vehLine;

                            if (vehLine != "NADA")
                            {
                                String[] keySplit = vehLine.Split(',');
                                if (keySplit[9] == "1")
                                {
                                    state = bOn.ToString();
                                    // Replace adds a space after each comma, so the displayed line
                                    // shows its fields separated by ", ".
                                    GTA.Game.DisplayText("Speed: " + v.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                                }


                            }
                        }
                        break;

                    }
                // Switches to "Manual", which stops ChopShopExample_Tick and lets GetKeypress act.
                case 2:
                    {
                        GTA.Game.DisplayText("EPM: MANUAL", 15000);
                        bOn = "Manual";
                        break;
                    }
                // When column 9 is "1", shows speed, mode and the matched line. Otherwise, or when
                // no column-10 line exists, it shows the model hash. That hash is the value an ini
                // line must hold in column 0 for ReadSettings to match this vehicle.
                case 3:
                    {


                        if (Player.Character.isInVehicle())
                        {
                            Vehicle v = Player.Character.CurrentVehicle;
                            vehLine = ReadSettings(v.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); //Read the braking settings
                            string state = vehLine;
                            if (vehLine != "NADA")
                            {
                                String[] keySplit = vehLine.Split(',');
                                if (keySplit[9] == "1")
                                {
                                    state = bOn.ToString();
                                    GTA.Game.DisplayText("Speed: " + v.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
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
        }


        /// <summary>
        /// Manual door control by key. The column-4 key, or the column-5 key when column 14 is "1",
        /// opens the door. The column-5 key, or the bOpen flag, then closes it.
        /// </summary>
        void GetKeypress(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
        
                if (vehLine != "NADA")
                {
                    String[] keySplit = vehLine.Split(',');

                    // Keys are honoured only when column 6 is "1" and column 8 is "0" or "2";
                    // lines with column 8 "1" get no key control here.
                    if (((keySplit[8] == "0") | (keySplit[8] == "2")) & (keySplit[6] == "1")) 
                    {
                        // Keys work in "Manual" mode, and also in "Auto" when column 19 is "1".
                        if (bOn == "Manual" | keySplit[19] == "1")
                        {
                            if ((e.Key.ToString() == keySplit[4]) | ((keySplit[14] == "1") & (e.Key.ToString() == keySplit[5])))
                            {
                                int doors = Convert.ToInt32(keySplit[1]);
                                // Opening starts at the column-11 step itself rather than the
                                // door's current angle, so a half-open door first drops back to
                                // that small angle. With a step of 3, the angles written are 3, 6,
                                // 9 and so on, one every 20 ms, until the door is fully open.
                                float openAngle = float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                if (keySplit[12] == "1")
                                //Opening normal and elevating door( different action got when opening)
                                {
                                    for (float i = 0; !v.Door((VehicleDoor)doors).isFullyOpen; i++)
                                    {
                                        {
                                            Wait(20);
                                            v.Door((VehicleDoor)doors).Angle = openAngle;
                                            openAngle = openAngle + float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                            if (v.Door((VehicleDoor)doors).isFullyOpen)
                                            {
                                                v.Door((VehicleDoor)doors).Open();
                                                // With column 14 "1", bOpen is set so the close
                                                // block below runs within the same key press.
                                                if (keySplit[14] == "1")
                                                {
                                                    bOpen = true;
                                                }
                                                break;
                                            }
                                            // After 251 passes the door is snapped open with
                                            // Open(), which ends the sweep.
                                            if (i >= 250)
                                            {
                                                v.Door((VehicleDoor)doors).Open();
                                                if (keySplit[14] == "1")
                                                {
                                                    bOpen = true;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }

                                else
                                {
                                    // Without stepping, the door is opened at once.
                                    v.Door((VehicleDoor)doors).Open();
                                    if (keySplit[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }
                            }
                            // Runs on the column-5 key or whenever bOpen is set. With column 14
                            // "1", one press opens the door and then falls straight into this
                            // block during the same call.
                            if ((e.Key.ToString() == keySplit[5]) | (bOpen))
                            {
                                door = Convert.ToInt32(keySplit[1]);
                                float closeSpeed = float.Parse(keySplit[2], CultureInfo.InvariantCulture);


                                // Without column 14, the door closes only at a speed of at most
                                // column 2. Example: with column 2 at 5, pressing the close key at
                                // speed 8 does nothing.
                                if ((v.Speed <= closeSpeed) | (keySplit[14] == "1"))
                                {
                                    if (keySplit[14] == "1")
                                    {
                                        // Column 15 holds whole seconds, so "4" keeps the door
                                        // open for 4000 ms before closing. int.Parse throws on a
                                        // decimal such as "2.5".
                                        int delay = (int.Parse(keySplit[15])) * 1000;
                                        Wait(delay);
                                    }

                                    if (keySplit[12] == "1")
                                    {
                                        //Closing normal and reducing door per step
                                        float closeAngle = v.Door((VehicleDoor)door).Angle;
                                        // Allows at most 151 passes, each subtracting column 11.
                                        // The loop closes the door once it reports no more than
                                        // one step. Example: from 90 with a step of 10, the angles
                                        // written are 90, 80 and so on down to 10, and then
                                        // Close() is called.
                                        for (float i = 0; i <= 150; i++)
                                        {
                                            {
                                                Wait(20);
                                                v.Door((VehicleDoor)door).Angle = closeAngle;
                                                closeAngle = closeAngle - float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                                if (v.Door((VehicleDoor)door).Angle <= float.Parse(keySplit[11], CultureInfo.InvariantCulture))
                                                {
                                                    v.Door((VehicleDoor)door).Close();
                                                    if (keySplit[14] == "1")
                                                    {
                                                        bOpen = false;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without stepping, the door closes at once; column 14
                                        // also clears bOpen here.
                                        v.Door((VehicleDoor)door).Close();
                                        if (keySplit[14] == "1")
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
        /// In "Auto" mode, with column 7 "1", drives the column-1 door from vehicle speed. At or
        /// above the column-2 speed, it opens the door toward the target angle and handles braking.
        /// Below that speed, lines with column 8 "1" or "2" close at the brake step. At or below
        /// the column-3 speed, the door closes again. That last check runs after the others in the
        /// same tick. Example: with column 2 at 10 and column 3 at 5, the door opens at 10 or more,
        /// and closes at 5 or less for every column-8 value.
        /// </summary>
        void ChopShopExample_Tick(object sender, EventArgs e)
        {
            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle v = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                    if (vehLine != "NADA")
                    {
                        String[] keySplit = vehLine.Split(',');

                        int doors = Convert.ToInt32(keySplit[1]);
                        float speedClose = float.Parse(keySplit[3], CultureInfo.InvariantCulture);

                        if (keySplit[7] == "1")
                        {

                            if (v.Speed >= float.Parse(keySplit[2], CultureInfo.InvariantCulture))
                            {

                                // A column-13 value of zero, or anything below 0.0001, means a
                                // target angle of 200.
                                if (float.Parse(keySplit[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = 200.ToString(); 
                                }
                                else
                                {
                                    oeffnWinkl = keySplit[13];
                                }

                                // The same zero rule applies to column 21: a zero value means a
                                // brake step of "200".
                                if (float.Parse(keySplit[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = 200.ToString();
                                }
                                else
                                {
                                    brakeSpeed = keySplit[21];
                                }
                                //Now we open the doors if needed
                                float openAngle = v.Door((VehicleDoor)doors).Angle;
                                // On stepping lines, opening carries on from the current angle in
                                // column-11 steps until the door reports at least the target.
                                // After 251 passes it ends with Open(), which is the only way out
                                // if the door never reports an angle as large as the target.
                                if (keySplit[12] == "1")
                                {
                                    //normal opon doors and special elevating
                                    for (float i = 0; v.Door((VehicleDoor)doors).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++)
                                    {
                                        {
                                            Wait(20);
                                            keepRais = openAngle;
                                            v.Door((VehicleDoor)doors).Angle = openAngle;
                                            openAngle = openAngle + float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                            if (v.Door((VehicleDoor)doors).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                            {
                                                break;
                                            }
                                            if (i >= 250)
                                            {
                                                v.Door((VehicleDoor)doors).Open();
                                                break;
                                            }

                                        }

                                    }


                                    //Keep open or not on Brake
                                    brkHelp = false;

                                    // The brake branch runs only while PressKeyBrake has set
                                    // itBreaks and column 8 is "1" or "2". It swings the door
                                    // further by brakeSpeed per pass while the angle is at most
                                    // 359, stops when the door is fully open or after 251 passes,
                                    // and then pushes the vehicle.
                                    if ((itBreaks == true) & ((keySplit[8] == "1") | (keySplit[8] == "2")))
                                    {
                                        float brakeAngle = v.Door((VehicleDoor)doors).Angle;
                                        for (float i = 0; v.Door((VehicleDoor)doors).Angle <= 359; i++)
                                        {
                                            {
                                                Wait(20);
                                                v.Door((VehicleDoor)doors).Angle = brakeAngle;
                                                brakeAngle = brakeAngle + float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                                if (v.Door((VehicleDoor)doors).isFullyOpen)
                                                {

                                                    break;
                                                }

                                                if (i >= 250)
                                                {
                                                    v.Door((VehicleDoor)doors).Open();
                                                    break;
                                                }


                                            }
                                        }
                                        // Column 20 becomes the Y component of a force vector,
                                        // with X and Z at zero. ApplyForceRelative applies it on
                                        // every tick while the brake branch runs.
                                        float brakeForce = float.Parse(keySplit[20], CultureInfo.InvariantCulture);
                                        Vector3 force = new Vector3(0, brakeForce, 0);
                                        v.ApplyForceRelative(force);
                                        brkHelp = true;
                                    }
                                    //after braking stop close the door again
                                    else
                                    {
                                        if (brkHelp)
                                        {
                                            float closeAngle = v.Door((VehicleDoor)doors).Angle;
                                            for (float i = 0; v.Door((VehicleDoor)doors).Angle > 0; i++)
                                            {
                                                {
                                                    Wait(20);
                                                    v.Door((VehicleDoor)doors).Angle = closeAngle;
                                                    closeAngle = closeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                                    if (!v.Door((VehicleDoor)doors).isOpen)
                                                    {
                                                        break;
                                                    }

                                                    if (i >= 250)
                                                    {
                                                        v.Door((VehicleDoor)doors).Close();
                                                        break;
                                                    }


                                                }
                                            }
                                            brkHelp = false;
                                        }
                                        // Puts the door back at keepRais, the last angle stored by
                                        // any opening loop in this class.
                                        v.Door((VehicleDoor)doors).Angle = keepRais;
                                    }



                                }
                                else
                                {
                                    // Lines that do not step get Open() on every tick while the
                                    // speed is at or above column 2, and their brake branch is
                                    // never reached.
                                    v.Door((VehicleDoor)doors).Open();
                                }





                            }
                            else
                            {
                                // Below the column-2 speed, lines with column 8 "1" or "2" close
                                // in brakeSpeed steps, one every 20 ms, for up to 351 passes.
                                // brakeSpeed is the value the opening branch last set, or "200"
                                // before that branch has run. A step of 200 takes any angle below
                                // 200 to zero or less on the second pass, so the door snaps shut.
                                if ((keySplit[8] == "1") | (keySplit[8] == "2"))
                                {
                                    //close the door automactic but still moving
                                    float closeAngle = v.Door((VehicleDoor)doors).Angle;
                                    for (float i = 0; v.Door((VehicleDoor)doors).Angle > 0; i++)
                                    {
                                        {
                                            Wait(20);
                                            v.Door((VehicleDoor)doors).Angle = closeAngle;
                                            closeAngle = closeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                            // Closing ends once the written angle reaches 0.001 or
                                            // less, or the door reports not open, or 351 passes
                                            // have run.
                                            if (v.Door((VehicleDoor)doors).Angle <= 0.001)
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
                                            }



                                            if (!v.Door((VehicleDoor)doors).isOpen)
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
                                            }

                                            if (i >= 350)
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
                                            }


                                        }
                                    }
                                }
                               
                            }






                            // Runs whatever the branches above did. At or below the column-3
                            // speed, stepping lines with column 8 "0" or "2" close gradually.
                            // Every other line gets Close() outright, and that repeats on each
                            // tick while the speed stays low.
                            if (v.Speed <= speedClose)
                            {
                                if (((keySplit[8] == "0") | (keySplit[8] == "2")) & (keySplit[12] == "1"))
                                {
                                    float closeAngle = v.Door((VehicleDoor)doors).Angle;
                                    // Allows at most 351 passes, each subtracting column 11. The
                                    // door is closed once it reports no more than one step.
                                    for (float i = 0; i <= 350; i++)
                                    {
                                        {
                                            Wait(20);
                                            v.Door((VehicleDoor)doors).Angle = closeAngle;
                                            closeAngle = closeAngle - float.Parse(keySplit[11], CultureInfo.InvariantCulture);

                                            if (v.Door((VehicleDoor)doors).Angle <= float.Parse(keySplit[11], CultureInfo.InvariantCulture))
                                            {
                                                v.Door((VehicleDoor)doors).Close();
                                                break;
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    v.Door((VehicleDoor)doors).Close();
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Scans iniFilePath from the top and returns the first line, unchanged, whose column 0
        /// equals key and whose column keyT equals which1. It returns "NADA" when no line matches.
        /// Lines starting with "#" and lines with no more than keyT fields are skipped. Fields are
        /// compared without trimming, so " 1" does not match "1".
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            string colValue;


            // FileMode.Open throws when the file is missing, and the exception leaves the calling
            // handler.
            using (FileStream iniFile = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader iniStreamReader = new StreamReader(iniFile))
            {
                bool found = false;
                while ((line = iniStreamReader.ReadLine()) != null && !found)
                {
                    // The length test keeps the column index in range. Example: with keyT 10, a
                    // line needs at least 11 fields before column 10 is read.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        String[] vehData = line.Split(',');
                        // When keyT is 10, the match value is forced to "1", so any which1 passed
                        // with 10 is ignored.
                        if (keyT == 10)
                        {
                            colValue = vehData[10];
                            which1 = "1";
                        }
                        else
                        {
                            colValue = vehData[keyT];
                        }


                        // key is a model hash as text, so column 0 must hold the same digits and
                        // sign as Model.Hash.ToString().
                        if ((vehData[0] == key) && (colValue == which1))
                        {
                            keyValue = line;
                            found = true;
                            iniStreamReader.Close();
                            break;
                        }
                        else
                        {
                            keyValue = "NADA";
                            found = false;
                        }

                    }

                }
                iniStreamReader.Close();
            }
            return keyValue;
        }
        /// <summary>
        /// Returns the text between the first and second colon of the first line that begins with
        /// keyT followed by ":", or "" if no line does. Example: "3:Home" gives "Home". The prefix
        /// includes the colon, so entry 1 does not match a line starting with "10:".
        /// </summary>
        public string ReadConfig(int keyT, string iniFilePath)
        {
            string configValue = "";

            using (FileStream iniFile = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader iniStreamReader = new StreamReader(iniFile))
            {
                bool found = false;
                while ((line = iniStreamReader.ReadLine()) != null && !found)
                {
                    if (line.StartsWith(keyT + ":"))
                    {
                        String[] configLine = line.Split(':');

                        iniStreamReader.Close();
                        // Only the second field is kept, so a value that itself contains a colon
                        // is cut at that colon.
                        configValue = configLine[1];
                        found = true;
                        break;
                    }
                }
                iniStreamReader.Close();
            }
            return configValue;
        }
    }


}
