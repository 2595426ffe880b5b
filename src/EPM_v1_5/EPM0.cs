/*
 * Moves the door slots of the player's current vehicle to angles taken from per-model rows in
 * ./scripts/moveDoors.ini, reacting to configured keys, vehicle speed, the handbrake and the
 * headlights. The constructor hooks the tick and key handlers and reads key names from
 * ./scripts/moveDoors.conf through ReadConfig; every handler then calls ReadSettings each time it
 * runs, which rescans the ini for the first row matching the vehicle's model hash and returns that
 * comma-separated line or "NADA". The handlers pass state to each other only through fields: bOn
 * sets the mode for GetKeypress and ChopShopExample_Tick, itBreaks carries the handbrake state
 * from PressKeyBrake, myKeyWatch carries elevator key state to MyKeyWatcher, and keepRais holds
 * the last angle an opening sweep wrote. Sweeps step an angle with Wait between steps, so one
 * handler call can span many frames, and each loop has a pass or angle cap.
 */
using System;
using System.Globalization;
using GTA;
using GTA.Native;
using System.IO;

namespace EPM_v1_5
{
    /// <summary>
    /// Runs as a script of the hooked game, so the base class raises the Tick, KeyDown and KeyUp
    /// events wired below and supplies the Wait and Player members used throughout.
    /// </summary>
    class EPM0 : GTA.Script
    {

        /// <summary>
        /// Last line returned by ReadSettings; every handler overwrites it, so it only means
        /// something right after the handler's own lookup.
        /// </summary>
        private string vehLine;
        /// <summary>
        /// Most handlers declare a local door that hides this field; only the close branch of
        /// GetKeypress writes the field.
        /// </summary>
        public int door;
        /// <summary>
        /// Return value of ReadSettings, reset to "NADA" at the start of each lookup and replaced
        /// only by a matching row.
        /// </summary>
        public string keyValue;
        public string lineValue;
        /// <summary>
        /// Current line of whichever file ReadSettings or ReadConfig last scanned; it keeps the
        /// last line read after a scan ends.
        /// </summary>
        public string line;
        /// <summary>
        /// Angle last written by an opening sweep in the auto tick, the propeller tick or the
        /// lights tick; ChopShopExample_Tick writes it back on each non-braking pass to hold the
        /// door there, so whichever handler wrote last decides that angle.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target angle kept as text: ChopShopExample_Tick sets it from column 13, or to "200" when
        /// column 13 parses to 0.0001 or less, and PlanePropeller_Tick sets it from column 25.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Per-step angle change for the brake sweeps in ChopShopExample_Tick, parsed at each use;
        /// the starting "200" is replaced from column 21, or set back to "200" when column 21 is
        /// 0.0001 or less, each time the auto tick takes its opening branch.
        /// </summary>
        public string brakeSpeed = "200";

//___KEYS from moveDoors.conf
        public string keyHash;
        public string keyAut;                             //KEY toggle Auto/Manual
        /// <summary>
        /// Key name that switches bOn to "Manual"; like keyAut and keyHash it is compared as text
        /// with e.Key.ToString(), so the conf entry must spell the key's enum name exactly.
        /// </summary>
        public string keyMan;
        /// <summary>
        /// Filled from entries 4 to 11 of moveDoors.conf in the constructor, in the order declared
        /// here.
        /// </summary>
        public string keyRolL;
        public string keyRolR;
        public string keyPitD;
        public string keyPitU;
        public string keyLift;
        public string keySink;
        public string keyYawL;
        public string keyYawR;
        
///////////////////////////script vars:
        bool bOpen = false;
        /// <summary>
        /// Compared as exact text: "Auto" enables ChopShopExample_Tick and "Manual" enables the
        /// manual path of GetKeypress; ChopShopExample_KeyDown is the only shown code that changes
        /// it.
        /// </summary>
        public string bOn = "Auto";                   //<START AUTO|MANUAL
        /// <summary>
        /// Set and cleared together with brakePressed by PressKeyBrake on every tick from the
        /// handbrake game key; ChopShopExample_Tick reads it to decide on the brake sweep.
        /// </summary>
        public bool itBreaks = false;                    //<START false
        public bool brakePressed = false;                //<START false
        /// <summary>
        /// True after ChopShopExample_Tick has opened the door further for braking, so the next
        /// non-braking pass closes that extra opening before restoring keepRais.
        /// </summary>
        public bool brkHelp = false;                     //<START false
        /// <summary>
        /// Passed as the text that column 1 must equal in the ReadSettings lookups with keyT 1;
        /// with its starting value only rows whose column 1 is exactly "0" match.
        /// </summary>
        public int doorNumb = 0;                         //<START 0
        /// <summary>
        /// Elevator key state: 1 while the raise key (column 4) is down, 2 while the lower key
        /// (column 5) is down, 3 after either is released, and 0 before any press; 0 and 3 make
        /// MyKeyWatcher hold the column 24 angle.
        /// </summary>
        public int myKeyWatch = 0;                       //<START 0

//////////////////////////////////////////////////////////////






        public EPM0()
        {
            
            Tick += GetLightsOnOff_Tick;                   //tick:: Licht AN/AUS:  Lights On/Off -> triggerAngle for Downwash +
            Tick += ChopShopExample_Tick;                  //tick:: Auto-Mode
            Tick += this.PressKeyBrake;                    //tick:: Brake state
            // Handlers on one event run in the order they were added, so a key press reaches
            // PlaneTrigger_KeyDown, PlaneElevatorTrigger_KeyDown, ChopShopExample_KeyDown and then
            // GetKeypress, each doing its own file lookup.
            KeyDown += this.PlaneTrigger_KeyDown;          //Keypress Plane-DoorTrigger down
            KeyUp += this.PlaneTrigger_KeyUp;              //Keypress Plane-DoorTrigger up
            KeyDown += this.PlaneElevatorTrigger_KeyDown;          //Keypress Plane-DoorTrigger down
            Tick += this.PlanePropeller_Tick;              //Propeller rotation

            KeyUp += this.PlaneElevatorTrigger_KeyUp;              //Keypress Plane-DoorTrigger up
            KeyDown += ChopShopExample_KeyDown;            //<Manual|Auto | ToggleKey | Trigger (aller Bilder) | Brake-Pump
            KeyDown += this.GetKeypress;                   //Keypress Manual-Mode AND Auto-Mode
            Tick += this.GetSpecialDoors;                     //Hook same Angle on 2 Joints
            Tick += this.MyKeyWatcher;                     //Elevator-Trigger key state
            
            
            ////////////////////////

            keyHash = ReadConfig(1, "./scripts/moveDoors.conf");
            // Each ReadConfig call reopens the conf file and takes the first line that starts with
            // the number and a colon; a number with no such line yields an empty string, which no
            // key name equals, and a missing file throws out of the constructor.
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
        /// Serves rows whose column 23 is "1" and column 25 is "3". Every key press first sets the
        /// door to the column 24 angle; pressing the key named in column 4 then either sweeps
        /// upward from that angle by column 11 every 20 ms, closing the door once it reports fully
        /// open or after 251 passes, or closes it at once when column 12 is not "1". Other keys
        /// only set the column 24 angle again. Example: column 24 at 10 and column 11 at 5 write
        /// 10, 15, 20 and so on.
        /// </summary>
        private void PlaneTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                // Looks up this model's row whose column 1 equals doorNumb; "NADA" means there is
                // no such row, and the indices below expect a row with at least 26 fields.
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (paramSplit[23] == "1" && paramSplit[25] == "3")                               //set Trigger-Angle instantly 
                    {
                        if (Convert.ToInt32(paramSplit[1]) == doorNumb)
                        {
                            // Column 1 doubles as the door slot and is cast straight to
                            // VehicleDoor.
                            int door = Convert.ToInt32(paramSplit[1]);
                            playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);
                            if (e.Key.ToString() == paramSplit[4])
                            {

                                float angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);
                                //---
                                if (paramSplit[12] == "1")
                                {
                                    // Stops on either cap, the counter passing 250 or the door
                                    // reporting fully open; if the door already reports fully open
                                    // after the snap above, the body never runs and the door is
                                    // left open.
                                    for (float slowTest = 0; slowTest <= 250 & !playerVeh.Door((VehicleDoor)(door)).isFullyOpen; slowTest++)
                                    {
                                        Wait(20);
                                        playerVeh.Door((VehicleDoor)(door)).Angle = angle;
                                        // The written angle is the value before this step, so the
                                        // first write repeats the column 24 angle.
                                        angle = angle + float.Parse(paramSplit[11], CultureInfo.InvariantCulture);

                                        if (playerVeh.Door((VehicleDoor)(door)).isFullyOpen)
                                        {
                                            playerVeh.Door((VehicleDoor)(door)).Close();
                                            break;
                                        }
                                        // Reached on the 251st pass, since the loop condition
                                        // admits a counter of exactly 250.
                                        if (slowTest >= 250)
                                        {
                                            playerVeh.Door((VehicleDoor)(door)).Close();
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)(door)).Close();
                                }
                                //---
                            }
                            else
                            {
                                playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// On a key release for rows with column 23 "1", sets the door to the column 24 angle;
        /// releasing the column 4 key with column 12 "1" steps the written angle down by column 11
        /// every 20 ms while the door reads above column 24, and after 251 passes forces the column
        /// 24 angle. Unlike the press handler, it does not check column 25.
        /// </summary>
        private void PlaneTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (paramSplit[23] == "1")                               //set Trigger-Angle instantly 
                    {
                        if (Convert.ToInt32(paramSplit[1]) == doorNumb)
                        {
                            int door = Convert.ToInt32(paramSplit[1]);
                            playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == paramSplit[4])
                            {
                                float angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);
                                //---
                                if (paramSplit[12] == "1")
                                {
                                    // The condition compares the door's reading with column 24,
                                    // which was just written on entry, so the loop runs only while
                                    // the game reports the door above that angle.
                                    for (float slowTest = 0; playerVeh.Door((VehicleDoor)(door)).Angle > float.Parse(paramSplit[24], CultureInfo.InvariantCulture); slowTest++)
                                    {
                                       
                                        Wait(20);
                                        playerVeh.Door((VehicleDoor)(door)).Angle = angle;
                                        angle = angle - float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                        if (slowTest >= 250)
                                        {
                                            playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture); break;
                                        }
                                    }
                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);
                                }
                                //---
                            }
                            else
                            {
                                playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For rows with column 23 "2", turns key presses into myKeyWatch values for MyKeyWatcher
        /// instead of sweeping the door itself, apart from first setting the column 24 angle; the
        /// column 4 key means raise, the column 5 key means lower, and any other key closes the
        /// door.
        /// </summary>
        private void PlaneElevatorTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (paramSplit[23] == "2")                               //set Trigger-Angle instantly 
                    {
                        if (Convert.ToInt32(paramSplit[1]) == doorNumb)
                        {
                            int door = Convert.ToInt32(paramSplit[1]);
                            playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == paramSplit[4])
                            {
                                myKeyWatch = 1;
                            }
                            else if (e.Key.ToString() == paramSplit[5])
                            {
                                myKeyWatch = 2;
                            }

                            else
                            {
                                playerVeh.Door((VehicleDoor)(door)).Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releasing either elevator key sets myKeyWatch to 3, so the next MyKeyWatcher tick
        /// returns to the column 24 angle; other keys leave the state as it is.
        /// </summary>
        private void PlaneElevatorTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (paramSplit[23] == "2")                               //set Trigger-Angle instantly 
                    {
                        if (Convert.ToInt32(paramSplit[1]) == doorNumb)
                        {
                            if (e.Key.ToString() == paramSplit[4])
                            {
                                myKeyWatch = 3;
                            }
                            if (e.Key.ToString() == paramSplit[5])
                            {
                                myKeyWatch = 3;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs each tick for rows with column 23 "2" and acts on myKeyWatch. At 0 or 3 it holds
        /// the column 24 angle. At 1 it raises the door from its present angle by column 11 every
        /// 20 ms, calling Open() once fully open or after 251 passes, or calls Open() at once when
        /// column 12 is not "1". At 2 it lowers by column 11 until the door no longer reports open
        /// or 251 passes, then calls Close(). Because the state stays 1 or 2 until release, each
        /// tick starts another sweep from wherever the door is.
        /// </summary>
        private void MyKeyWatcher(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (paramSplit[23] == "2")                               //set Trigger-Angle instantly 
                    {
                        if (Convert.ToInt32(paramSplit[1]) == doorNumb)
                        {
                            int door = Convert.ToInt32(paramSplit[1]);
                            if (myKeyWatch == 0 | myKeyWatch == 3)
                            {
                                playerVeh.Door((VehicleDoor)(door)).Angle = float.Parse(paramSplit[24], CultureInfo.InvariantCulture);
                            }
                            //---
                            if (myKeyWatch == 1)
                            {
                                if (paramSplit[12] == "1")
                                {
                                    float angle = playerVeh.Door((VehicleDoor)(door)).Angle;
                                    // The checks come before each write, so a stepped angle is
                                    // written only when neither the fully-open test nor the
                                    // counter cap has ended the loop; example: from 40 with column
                                    // 11 at 2 the writes are 42, 44 and so on.
                                    for (float slowTest = 0; playerVeh.Door((VehicleDoor)(door)).Angle <= 300; slowTest++)
                                    {
                                        Wait(20);
                                        angle = angle + float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                        if (playerVeh.Door((VehicleDoor)(door)).isFullyOpen)
                                        {
                                            playerVeh.Door((VehicleDoor)(door)).Open();
                                            break;
                                        }
                                        if (slowTest >= 250)
                                        {
                                            playerVeh.Door((VehicleDoor)(door)).Open();
                                            break;
                                        }
                                        playerVeh.Door((VehicleDoor)(door)).Angle = angle;
                                    }
                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)(door)).Open();
                                }
                            }
                            //---
                            if (myKeyWatch == 2)
                            {
                                // Lowering steps regardless of column 12, starting from the door's
                                // current reading.
                                float angle = playerVeh.Door((VehicleDoor)(door)).Angle;
                                for (float slowTest = 0; playerVeh.Door((VehicleDoor)(door)).Angle <= 300; slowTest++)
                                {
                                    Wait(20);
                                    angle = angle - float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                    if (!playerVeh.Door((VehicleDoor)(door)).isOpen)
                                    {
                                        playerVeh.Door((VehicleDoor)(door)).Close();
                                        break;
                                    }
                                    if (slowTest >= 250)
                                    {
                                        playerVeh.Door((VehicleDoor)(door)).Close();
                                        break;
                                    }
                                    playerVeh.Door((VehicleDoor)(door)).Angle = angle;
                                }
                            }
                            //---
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each tick, for rows with column 23 "3", sweeps the door from 0 upward by column 11 with
        /// Wait(0), one step per wait, until the reading reaches column 25 or 251 passes; the next
        /// tick starts again from 0, which repeats the turn. Example: column 25 at 360 and column
        /// 11 at 30 give thirteen writes, 0, 30 up to 360, when the door reads back what was
        /// written.
        /// </summary>
        private void PlanePropeller_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    // Parsed before the column 23 check, so any row matched here needs a whole
                    // number in column 1.
                    int door = Convert.ToInt32(paramSplit[1]);
                    if (paramSplit[23] == "3")                               //set Trigger-Angle instantly 
                    {
                        oeffnWinkl = paramSplit[25];
                        float propeller = 0;
                        float propellerSP = 0;

                        for (; playerVeh.Door((VehicleDoor)(door)).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); propellerSP++)
                        {
                            Wait(0);
                         
                            // keepRais follows the propeller as well, and ChopShopExample_Tick may
                            // later write this value back.
                            keepRais = propeller;
                            playerVeh.Door((VehicleDoor)(door)).Angle = propeller;
                            propeller = propeller + float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                            if (playerVeh.Door((VehicleDoor)(door)).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) {break;}
                            if (propellerSP >= 250) {break;}
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each tick, for rows with column 22 "1", copies the angle of the door in column 1 onto
        /// the door in column 2, both while the player is getting into the vehicle and once inside,
        /// so the two slots move together.
        /// </summary>
        private void GetSpecialDoors(object sender, EventArgs e)
        {
            // ENTRY 
            if (Player.Character.isGettingIntoAVehicle)
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (paramSplit[22] == "1")                                                        //special Hook to same or "mirrored"(?!)-Door
                    {
                        int hookDoor = Convert.ToInt32(paramSplit[1]);
                        int door = Convert.ToInt32(paramSplit[2]);
                        playerVeh.Door((VehicleDoor)(door)).Angle = playerVeh.Door((VehicleDoor)(hookDoor)).Angle;
                    }
                }
            }

            // INSIDE
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    // Both columns are parsed before the column 22 check, so every row matched
                    // here needs whole numbers in columns 1 and 2.
                    int hookDoor = Convert.ToInt32(paramSplit[1]);
                    int door = Convert.ToInt32(paramSplit[2]);

                    if (paramSplit[22] == "1")                                                        //special Hook to same or "mirrored"(?!)-Door
                    {
                        playerVeh.Door((VehicleDoor)(door)).Angle = playerVeh.Door((VehicleDoor)(hookDoor)).Angle;
                    }
                }
            }
        }

        /// <summary>
        /// Each tick, for the row found with column 10 "1" and column 16 "1", opens the door toward
        /// the column 18 angle while the headlights are on and closes it while they are off,
        /// stepping by column 17 every 20 ms. With column 9 "1" it also shows the light state as
        /// text.
        /// </summary>
        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            //___ TOGGLE LIGHTS KEY__LICHT AN/AUS
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                // keyT 10 makes ReadSettings require "1" in column 10 and ignore its third
                // argument, so the "1" passed here plays no part in matching.
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (paramSplit[16] == "1")                                                        //Triggers an Angle when lights are on/off
                    {
                        if (playerVeh.LightsOn)
                        {
                            if (paramSplit[9] == "1")
                            {
                                GTA.Game.DisplayText("LICHT: AN ");
                            }
                            int door = Convert.ToInt32(paramSplit[1]);
                            float angle = playerVeh.Door((VehicleDoor)(door)).Angle;
                            string lightsAngle = paramSplit[18];
                            
                            // Sweeps only from below the target, so once the door sits at or past
                            // column 18 later ticks leave it alone. Example: a start of 0, column
                            // 17 at 10 and column 18 at 90 write 0 to 90 in ten writes, then call
                            // Open().
                            if (angle < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                
                                for (float slowTest = 0; playerVeh.Door((VehicleDoor)(door)).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture); slowTest++)
                                {
                                    Wait(20);

                                    this.keepRais = angle;
                                    playerVeh.Door((VehicleDoor)(door)).Angle = angle;
                                    angle = angle + float.Parse(paramSplit[17], CultureInfo.InvariantCulture);
                                    if (playerVeh.Door((VehicleDoor)(door)).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        
                                        playerVeh.Door((VehicleDoor)(door)).Open();
                                        break;
                                    }
                                    // This cap is on the stepped angle rather than on a pass
                                    // count, ending the sweep once the next angle reaches 250.
                                    if (angle >= 250)
                                    {
                                        
                                        playerVeh.Door((VehicleDoor)(door)).Open();
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (paramSplit[9] == "1")
                            {
                                GTA.Game.DisplayText("LICHT: AUS ");
                            }
                            int door = Convert.ToInt32(paramSplit[1]);
                            float closeAngle = playerVeh.Door((VehicleDoor)(door)).Angle;
                            // The loop condition ends the sweep as soon as the door reads 0 or
                            // less, so with the lights off and the door shut each tick skips the
                            // body.
                            for (float stDoor1 = 0; playerVeh.Door((VehicleDoor)(door)).Angle > 0; stDoor1++)
                            {
                                Wait(20);
                                playerVeh.Door((VehicleDoor)(door)).Angle = closeAngle;
                                closeAngle = closeAngle - float.Parse(paramSplit[17], CultureInfo.InvariantCulture);
                                if (!playerVeh.Door((VehicleDoor)(door)).isOpen)
                                {

                                    playerVeh.Door((VehicleDoor)(door)).Close();
                                    break;
                                }
                                if (stDoor1 >= 250)
                                {
                                    playerVeh.Door((VehicleDoor)(door)).Close();
                                    break;
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Each tick, while the player's vehicle has a row with column 10 "1", copies the handbrake
        /// game key's state into itBreaks and brakePressed; with no such row both flags keep their
        /// last values.
        /// </summary>
        private void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (GTA.Game.isGameKeyPressed(GTA.GameKey.VehicleHandbrake))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (paramSplit[9] == "1") { GTA.Game.DisplayText("Bremse: " + brakePressed); }
                    }
                    else { itBreaks = false; brakePressed = false; }
                } 
            }
        }

        /// <summary>
        /// Clears both brake flags when the reported key's name, trimmed, is "Down", and shows the
        /// new state when column 9 is "1".
        /// </summary>
        private void ReleaseKeyBrake(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false; brakePressed = false;
                        if (paramSplit[9] == "1") { GTA.Game.DisplayText("Bremse: " + brakePressed); }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the configured keys to actions: keyAut sets Auto and keyMan sets Manual, each
        /// announced on screen, and keyHash shows debug data. The checks run in order and each
        /// match overwrites keypress, so if the conf file gives one key name to several entries the
        /// last check wins: a key used for both keyAut and keyHash acts as keyHash.
        /// </summary>
        private void ChopShopExample_KeyDown(object sender, KeyEventArgs e)
        {
            int keypress = 0;
            if (e.Key.ToString() == keyAut) keypress = 1;
            if (e.Key.ToString() == keyMan) keypress = 2;
            if (e.Key.ToString() == keyHash) keypress = 3;
            switch (keypress)
            {
                case 1:
                    bOn = "Auto";
                    GTA.Game.DisplayText("EPM: AUTO", 15000);
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle playerVeh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        // Starts as the raw lookup result and becomes the mode name only when
                        // column 9 turns on debug output.
                        string state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] paramSplit = vehLine.Split(',');
                            if (paramSplit[9] == "1")
                            {
                                state = bOn.ToString();
                                GTA.Game.DisplayText("Speed: " + playerVeh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;
                case 2:
                    GTA.Game.DisplayText("EPM: MANUAL", 15000);
                    bOn = "Manual";
                    break;
                case 3:
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle playerVeh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        string state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] paramSplit = vehLine.Split(',');
                            if (paramSplit[9] == "1")
                            {
                                state = bOn.ToString();
                                GTA.Game.DisplayText("Speed: " + playerVeh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                // Without debug output, or with no row for this vehicle, shows the
                                // model hash, which is the text column 0 of a row must equal for
                                // this vehicle to match.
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

        /// <summary>
        /// Manual trigger for rows with column 6 "1" and column 8 "0" or "2", active in Manual mode
        /// or whenever column 19 is "1". The column 4 key, or the column 5 key when column 14 is
        /// "1", opens the door; the column 5 key, or bOpen left set by that opening, then closes it
        /// within the same call, with column 14 "1" adding a wait of column 15 seconds first. So
        /// with column 14 "1" one key press opens, waits and closes.
        /// </summary>
        private void GetKeypress(object sender, KeyEventArgs e)
        {
            
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] paramSplit = vehLine.Split(',');
                    if ((paramSplit[8] == "0" || paramSplit[8] == "2") && paramSplit[6] == "1") //--Key-START-AUTO-BACK-SLOW-0--Key-START-AUTO-BACK-FAST-2
                    {
                        if (bOn == "Manual" | paramSplit[19] == "1")
                        {
                            // & binds tighter than |, so this reads as: key is column 4, or column
                            // 14 is "1" and key is column 5; on bools both operators evaluate both
                            // sides.
                            if (e.Key.ToString() == paramSplit[4] | paramSplit[14] == "1" & e.Key.ToString() == paramSplit[5])
                            {
                                int door = Convert.ToInt32(paramSplit[1]);//--Config-KEY-TRIGGER-And-ON-Manual-Mode
                                // The sweep starts at one step, column 11, rather than at the
                                // door's current reading, so the first write equals that step
                                // value.
                                float rais = float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                if (paramSplit[12] == "1")
                                {
                                    for (float slowTest = 0; slowTest <= 250 & !playerVeh.Door((VehicleDoor)(door)).isFullyOpen; slowTest++)
                                    {
                                        Wait(20);
                                        playerVeh.Door((VehicleDoor)(door)).Angle = rais;
                                        rais = rais + float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                        if (playerVeh.Door((VehicleDoor)(door)).isFullyOpen)
                                        {
                                            playerVeh.Door((VehicleDoor)(door)).Open();
                                            if (paramSplit[14] == "1")
                                            {
                                                // bOpen carries the open state to the close block
                                                // below, which runs later in this same call.
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        if (slowTest >= 250)
                                        {
                                            playerVeh.Door((VehicleDoor)(door)).Open();
                                            if (paramSplit[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)(door)).Open();
                                    if (paramSplit[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }
                            }

                            if (e.Key.ToString() == paramSplit[5] | bOpen)//--Config-KEY-STOP-
                            {
                                // Assigns the door field, not a local, and reads the close speed
                                // from column 2.
                                door = Convert.ToInt32(paramSplit[1]);
                                float closeSpeed = float.Parse(paramSplit[2], CultureInfo.InvariantCulture);

                                // With column 14 "1" the speed limit is skipped and the door
                                // closes at any speed.
                                if (playerVeh.Speed <= closeSpeed | paramSplit[14] == "1")//--Config-DONT=NEED-ONLY-KEY-START-AUTO-BACK-2
                                {
                                    // int.Parse accepts only whole seconds here; column 15 at 3
                                    // gives Wait(3000).
                                    if (paramSplit[14] == "1") { int delay = int.Parse(paramSplit[15]) * 1000; Wait(delay); }
                                    if (paramSplit[12] == "1")
                                    {
                                        float rais = playerVeh.Door((VehicleDoor)(door)).Angle;
                                        // At most 151 steps; if the reading never falls to one
                                        // step or less, the loop ends without Close() and bOpen
                                        // stays set, so the next handled key press for this row
                                        // goes straight to closing.
                                        for (float slowTest2 = 0; slowTest2 <= 150; slowTest2++)
                                        {
                                            Wait(20);
                                            playerVeh.Door((VehicleDoor)(door)).Angle = rais;
                                            rais = rais - float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                            // The stop threshold is one step, column 11, so the
                                            // door is shut once it is within a step of closed;
                                            // example: column 11 at 5 and a reading of 4 call
                                            // Close().
                                            if (playerVeh.Door((VehicleDoor)(door)).Angle <= float.Parse(paramSplit[11], CultureInfo.InvariantCulture))
                                            {
                                                playerVeh.Door((VehicleDoor)(door)).Close();
                                                if (paramSplit[14] == "1")
                                                {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        playerVeh.Door((VehicleDoor)(door)).Close();
                                        if (paramSplit[14] == "1")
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
        /// Auto-mode speed handling for rows with column 7 "1". At or above the column 2 speed it
        /// sweeps the door up to oeffnWinkl by column 11 every 20 ms, or opens it at once when
        /// column 12 is not "1", then either adds the brake opening and a relative push while
        /// itBreaks is set and column 8 is "1" or "2", or undoes an earlier brake opening and holds
        /// keepRais. Below that speed, with column 8 "1" or "2", it closes by brakeSpeed steps.
        /// Separately, at or below the column 3 speed it closes the door.
        /// </summary>
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            if (bOn == "Auto")//----------------------------------------Only-AUTO-MODE
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle playerVeh = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                    if (vehLine != "NADA")
                    {
                        string[] paramSplit = vehLine.Split(',');
                        int door = Convert.ToInt32(paramSplit[1]);
                        float openSpeed = float.Parse(paramSplit[2], CultureInfo.InvariantCulture);
                        float closeSpeed = float.Parse(paramSplit[3], CultureInfo.InvariantCulture);
                        
                        if (paramSplit[7] == "1")                            //should doors react on speed?
                        {
                            if (playerVeh.Speed >= openSpeed)
                            {
                                // Column 13 at 0, or any value up to 0.0001, gives a target of
                                // 200.
                                if (float.Parse(paramSplit[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = 200.ToString();
                                }
                                else
                                {
                                    oeffnWinkl = paramSplit[13];
                                }

                                if (float.Parse(paramSplit[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = 200.ToString();
                                }
                                else
                                {
                                    brakeSpeed = paramSplit[21];
                                }

                                // Starts from the door's current reading, so a partly open door
                                // continues from where it is.
                                float rais = playerVeh.Door((VehicleDoor)(door)).Angle;
                                if (paramSplit[12] == "1")
                                {
                                    for (float slowTest = 0; playerVeh.Door((VehicleDoor)(door)).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); slowTest++)
                                    {
                                        Wait(20);
                                        keepRais = rais;
                                        playerVeh.Door((VehicleDoor)(door)).Angle = rais;
                                        rais = rais + float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                        // Breaks after the write that reaches the target; example:
                                        // a reading of 0, column 11 at 20 and a target of 60 write
                                        // 0, 20, 40, 60 and stop, leaving keepRais at 60.
                                        if (playerVeh.Door((VehicleDoor)(door)).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) { break; }
                                        if (slowTest >= 250) { playerVeh.Door((VehicleDoor)(door)).Open(); break; }
                                    }

                                    brkHelp = false;
                                    // itBreaks is updated by PressKeyBrake on the same tick event,
                                    // so the brake branch follows the handbrake as last sampled.
                                    if (itBreaks && (paramSplit[8] == "1" | paramSplit[8] == "2"))
                                    {
                                        float brakeAngle = playerVeh.Door((VehicleDoor)(door)).Angle;
                                        // Continues past the target by brakeSpeed per step until
                                        // the door reports fully open, reads above 359, or 251
                                        // passes.
                                        for (float slowTest2 = 0; playerVeh.Door((VehicleDoor)(door)).Angle <= 359; slowTest2++)
                                        {
                                            Wait(20);
                                            playerVeh.Door((VehicleDoor)(door)).Angle = brakeAngle;
                                            brakeAngle = brakeAngle + float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (playerVeh.Door((VehicleDoor)(door)).isFullyOpen) { break; }
                                            if (slowTest2 >= 250) { playerVeh.Door((VehicleDoor)(door)).Open(); break; }
                                        }
                                        float brakeForce = float.Parse(paramSplit[20], CultureInfo.InvariantCulture);
                                        // The push uses column 20 along the vehicle's own Y axis
                                        // and is applied once per tick while braking.
                                        Vector3 force = new Vector3(0, brakeForce, 0);
                                        playerVeh.ApplyForceRelative(force);
                                        brkHelp = true;
                                        rais = 0;
                                    }
                                    else
                                    {
                                        if (brkHelp)
                                        {
                                            float closeAngle = playerVeh.Door((VehicleDoor)(door)).Angle;
                                            for (float slowTest3 = 0; playerVeh.Door((VehicleDoor)(door)).Angle > 0; slowTest3++)
                                            {
                                                Wait(20);
                                                playerVeh.Door((VehicleDoor)(door)).Angle = closeAngle;
                                                closeAngle = closeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!playerVeh.Door((VehicleDoor)(door)).isOpen) { break; }
                                                if (slowTest3 >= 250) { playerVeh.Door((VehicleDoor)(door)).Close(); break; }
                                            }
                                            brkHelp = false;
                                        }
                                        // Written on every non-braking pass; keepRais may have
                                        // been changed by the lights or propeller handlers since
                                        // this sweep set it.
                                        playerVeh.Door((VehicleDoor)(door)).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)(door)).Open();
                                }
                            }
                            else if (paramSplit[8] == "1" | paramSplit[8] == "2")
                            {
                                // Below the opening speed, rows with column 8 "1" or "2" fold the
                                // door back by brakeSpeed per step, calling Close() when the
                                // reading is 0.001 or less, no longer open, or after 351 passes.
                                float closeAngle = playerVeh.Door((VehicleDoor)(door)).Angle;
                                for (float slowTest4 = 0; playerVeh.Door((VehicleDoor)(door)).Angle > 0; slowTest4++)
                                {
                                    Wait(20);
                                    playerVeh.Door((VehicleDoor)(door)).Angle = closeAngle;
                                    closeAngle = closeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                    if (playerVeh.Door((VehicleDoor)(door)).Angle <= 0.001) { playerVeh.Door((VehicleDoor)(door)).Close(); break; }
                                    if (!playerVeh.Door((VehicleDoor)(door)).isOpen) { playerVeh.Door((VehicleDoor)(door)).Close(); break; }
                                    if (slowTest4 >= 350) { playerVeh.Door((VehicleDoor)(door)).Close(); break; }
                                }
                            }

                            // Runs after the opening branch in the same tick, so when column 3 is
                            // at or above column 2 a door opened in this tick can be closed again
                            // at once; example: speed 10 with column 2 at 5 and column 3 at 12
                            // does both.
                            if (playerVeh.Speed <= closeSpeed)//REACH ZERO
                            {
                                // Stepped closing needs column 8 "0" or "2" and column 12 "1"; any
                                // other combination closes the door at once.
                                if ((paramSplit[8] == "0" || paramSplit[8] == "2") && paramSplit[12] == "1")
                                {
                                    float closeAngle = playerVeh.Door((VehicleDoor)(door)).Angle;
                                    // Up to 351 steps, ending with Close() once the reading is
                                    // within one column 11 step of 0; if that never happens the
                                    // door stays where the last step put it.
                                    for (float slowTest1 = 0; slowTest1 <= 350; slowTest1++)
                                    {
                                        Wait(20);
                                        playerVeh.Door((VehicleDoor)(door)).Angle = closeAngle;
                                        closeAngle = closeAngle - float.Parse(paramSplit[11], CultureInfo.InvariantCulture);
                                        if (playerVeh.Door((VehicleDoor)(door)).Angle <= float.Parse(paramSplit[11], CultureInfo.InvariantCulture)) { playerVeh.Door((VehicleDoor)(door)).Close(); break; }
                                    }
                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)(door)).Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the ini from the top and returns the first line that does not start with "#", has
        /// more than keyT fields, has key in column 0 and passes the column test, or "NADA" when
        /// none does. With keyT 10 the test is column 10 equal to "1" and which1 is ignored;
        /// otherwise column keyT must equal which1. Comparisons are exact text, so spaces around
        /// commas stop a match. Example: ReadSettings(hash, 1, "0", path) returns the first row
        /// starting with that hash whose second field is "0".
        /// </summary>
        private String ReadSettings(String key, int keyT, String which1, String iniFilePath)
        {
            this.lineValue = "no";
            this.keyValue = "NADA";
            // The file is opened on every call, and a missing or locked file throws into the
            // calling handler.
            using (FileStream iniFile = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(iniFile))
            {

                bool found = false;
                while ((line = reader.ReadLine()) != null && !found)
                {
                    // The field count is checked only against keyT, so callers that read further
                    // columns depend on the row being long enough.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        string[] vehData = line.Split(',');
                        string colValue;
                        string verification;
                        /*======================================================*/
                        if (keyT == 10) { colValue = vehData[10]; verification = "1"; }
                        else { colValue = vehData[keyT]; verification = which1; }
                        /*======================================================*/
                        if (vehData[0] == key && colValue == verification)
                        {
                            this.keyValue = line;

                            found = true;
                            reader.Close();
                            break;
                        }
                        else
                        {
                            // Reset on each non-matching line, so only a matching row leaves
                            // anything other than "NADA".
                            this.keyValue = "NADA";
                            found = false;
                        }
                    }
                }
                reader.Close();
            }

            return this.keyValue;
        }

        /// <summary>
        /// Returns the text after the first colon of the first line that starts with keyT and a
        /// colon, or an empty string when no line does; example: a line "2:F5" gives "F5" for keyT
        /// 2. The value is not trimmed and stops at any second colon, and the prefix "1:" does not
        /// match a line starting "11:".
        /// </summary>
        public string ReadConfig(int keyT, string iniFilePath)
        {
            string configValue = "";
            using (FileStream iniFile = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(iniFile))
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
