/*
 * Moves one door of the player's current vehicle according to rows of ./scripts/moveDoors.ini,
 * keyed by the vehicle's model hash. It opens the door above one speed and lowers it below
 * another, swings it further and pushes the car while Sprint is held, and opens or closes it on
 * configured keys. Handlers look up their row with ReadSettings while the player is in a vehicle,
 * then read that comma-separated row by field position. PressKeyBrake and ChopShopExample_Tick
 * share state through itBreaks and brkHelp. Door motion is animated by loops that write Door.Angle
 * and call Wait(20) between steps, so a handler stays in its loop until the door reaches a goal or
 * an iteration cap.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using System.IO;

namespace Test
{
    /// <summary>
    /// Script class whose constructor attaches the tick and key handlers that the script host
    /// raises.
    /// </summary>
    class ChopShopExample2 : GTA.Script
    {
        /// <summary>
        /// Last row returned by ReadSettings. Each handler overwrites it before reading it, so its
        /// value only holds within one handler call.
        /// </summary>
        private string vehLine;
        /// <summary>
        /// Set when a key press opened the door in toggle mode (field 14 == "1"). GetKeypress reads
        /// it in the same call to run the timed close, which clears it again.
        /// </summary>
        private bool bOpen = false;
        /// <summary>
        /// Flipped by NumPad0. True lets ChopShopExample_Tick move the door by speed. False lets
        /// GetKeypress act on keys, which otherwise need field 19 == "1".
        /// </summary>
        public bool bOn = true;
        /// <summary>
        /// Set on each pass by PressKeyBrake from the Sprint key. ChopShopExample_Tick reads it to
        /// decide whether to swing the door further and apply force.
        /// </summary>
        public bool itBreaks = false;
        /// <summary>
        /// Mirrors itBreaks and is only shown in the debug text.
        /// </summary>
        public bool brakePressed = false;
        /// <summary>
        /// True after a brake swing ran. A later pass without the brake, or below the opening
        /// speed, lowers the door by brakeSpeed and clears it.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Only written by the close branch of GetKeypress. The other paths use a local variable of
        /// the same name.
        /// </summary>
        public int door;
        /// <summary>
        /// Value that ReadSettings must find in field 1 for the speed and key handlers, so those
        /// handlers only ever use rows whose door field is 2.
        /// </summary>
        public int doorNumb = 2;
        /// <summary>
        /// Return buffer of ReadSettings: the matched row, or "NADA".
        /// </summary>
        public string keyValue;
        public string lineValue;
        /// <summary>
        /// Holds the current line during the ReadSettings scan.
        /// </summary>
        public string line;
        /// <summary>
        /// Angle written in the latest slow-opening step. When no brake is held, the door is put
        /// back to this angle.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target angle of the slow opening, kept as a string: field 13, or "200" when field 13 is
        /// 0 or below.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Angle step per 20 ms for brake swings and for lowering the door, kept as a string: field
        /// 21, or "200" when field 21 is 0 or below. It is only refreshed while the car is at or
        /// above the opening speed, so any lowering before that uses this initial "200".
        /// </summary>
        public string brakeSpeed = "200";

        /// <summary>
        /// Multicast handlers run in subscription order. ChopShopExample_Tick therefore reads
        /// itBreaks as PressKeyBrake set it on the previous tick, and ChopShopExample_KeyDown runs
        /// before GetKeypress for each key.
        /// </summary>
        public ChopShopExample2()
        {
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;
        }


        /// <summary>
        /// Runs every tick. It uses the vehicle's row whose field 10 is "1", a different lookup
        /// from the door rows, and sets both brake flags from whether the game's Sprint key is
        /// held. With no such row, the flags keep their last values.
        /// </summary>
        private void PressKeyBrake(System.Object sender, System.EventArgs e)
        {         

            if (Player.Character.isInVehicle())
            {
                    Vehicle playersVeh = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(playersVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                            if (vehLine != "NADA")
                                {   
                                    string[] settings = vehLine.Split(',');
                                            if (Game.isGameKeyPressed(GameKey.Sprint))
                                            {
                                                itBreaks = true;
                                                brakePressed = true;
                                                // ReadSettings with keyT 10 only returns rows with
                                                // more than ten fields, so index 9 exists. Field 9
                                                // == "1" turns on the on-screen debug text.
                                                if (settings[9] == "1") //DEBUG == 1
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

        private void ReleaseKeyBrake(System.Object sender, GTA.KeyEventArgs e)
        {

            if (Player.Character.isInVehicle())
            {
                Vehicle playersVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playersVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] settings = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (settings[9] == "1") //DEBUG == 1
                        {
                            Game.DisplayText("Bremse: " + brakePressed);
                        }
                    }

                }
            }
        }

       


        /// <summary>
        /// NumPad0 toggles bOn and, in debug mode, shows speed, state and the row. NumPad8 shows
        /// the model hash, or the debug line when the vehicle has a debug row.
        /// </summary>
        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            string state;
            Vehicle playersVeh;
            string[] settings;

            switch (e.Key)
            {                
                case Keys.NumPad0:
                    // Toggled before the vehicle check, so NumPad0 works on foot too.
                    bOn = !bOn;
                    if (Player.Character.isInVehicle())
                    {
                        playersVeh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(playersVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA")
                        {
                            settings = vehLine.Split(',');
                            if (settings[9] == "1") //DEBUG == 1
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " +playersVeh.Speed.ToString()+" State: "+ state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;

                case Keys.NumPad8:
                    if (Player.Character.isInVehicle())
                    {
                        playersVeh = Player.Character.CurrentVehicle;
                     
                        vehLine = ReadSettings(playersVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA")
                        {
                            settings = vehLine.Split(',');
                            if (settings[9] == "1") //DEBUG == 1
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + playersVeh.Speed.ToString() + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | "   );
                            }
                            else
                            {
                                // The hash shown is the same string that ReadSettings compares
                                // with field 0 of each row.
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString());
                            }

                        }
                        else
                        {
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString());
                      
                        }

                    }

                    break;
            }
        }

        /// <summary>
        /// Handles the manual keys for the vehicle's door-2 row. Field 6 enables it, and it acts
        /// only when bOn is false or field 19 is "1". The open block runs before the close block in
        /// the same call, so in toggle mode one press opens the door, sets bOpen, waits field 15
        /// seconds and closes it again.
        /// </summary>
        private void GetKeypress(System.Object sender, GTA.KeyEventArgs e)
        {

            if (Player.Character.isInVehicle())
            {
                Vehicle playersVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playersVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] settings = vehLine.Split(',');

                    if (settings[6] == "1") // Move to limit ENABLED
                    {
                            // The non-short-circuit | evaluates both sides. With field 19 == "1",
                            // keys act even while bOn is true.
                            if (!bOn | settings[19] == "1") //off, or toggle ON
                            {
                                // Keys are matched by their Keys enum name, so fields 4 and 5 must
                                // hold names such as "NumPad5", spelled exactly.
                                if (e.Key.ToString() == settings[4] | (settings[14] == "1" && e.Key.ToString() == settings[5]))//Open key or toggle key
                                {
                                    int door = Convert.ToInt32(settings[1]); //Door
                                    // The first angle written is one step, not the current angle,
                                    // so a slow open restarts from near closed. With step 0.1 the
                                    // writes are 0.1, 0.2, 0.3 and so on, every 20 ms.
                                    float rotation = float.Parse(settings[11], CultureInfo.InvariantCulture);//Opening speed
                                        if (settings[12] == "1") // Opening SLOW
                                        {
                                            float i = 0f;
                                            // Ends when the game reports the door fully open.
                                            // After about 250 steps, roughly five seconds, it
                                            // opens the door outright.
                                            for (; !playersVeh.Door((VehicleDoor)door).isFullyOpen;)
                                            {
                                                //every iteration = 20ms
                                                Wait(20);
                                                playersVeh.Door((VehicleDoor)door).Angle = rotation;
                                                rotation = rotation + float.Parse(settings[11], CultureInfo.InvariantCulture);
                                                if (playersVeh.Door((VehicleDoor)door).isFullyOpen)
                                                {
                                                    playersVeh.Door((VehicleDoor)door).Open(); //Opening fully instantly when slowly opening reach max angle
                                                    if (settings[14] == "1") //if toggle ENABLED
                                                    {
                                                        bOpen = true;
                                                    }
                                                    break;
                                                }
                                                else if (i >= 250)
                                                {
                                                    playersVeh.Door((VehicleDoor)door).Open(); //Opening fully instantly when slowly opening is >250 iterations
                                                    if (settings[14] == "1") //if toggle ENABLED
                                                    {
                                                        bOpen = true;
                                                    }
                                                    break;
                                                }
                                                i++;
                                            }
                                        }// Opening SLOW END
                                        else
                                        {
                                            playersVeh.Door((VehicleDoor)door).Open();
                                            if (settings[14] == "1") //if toggle ENABLED
                                            {
                                                bOpen = true;
                                            }
                                        }
                                     
                                }// Open key
                                // After a toggle-mode open, bOpen is already true, so the close
                                // also runs within this same key press.
                                if (e.Key.ToString() == settings[5] | bOpen  ) //Open key or toggle key
                                {
                                    door = Convert.ToInt32(settings[1]); //Door
                                    float closeSpeed = float.Parse(settings[2], CultureInfo.InvariantCulture);//Closing angle
                                    // Field 2 is compared with vehicle speed here, and it is also
                                    // the Tick handler's opening speed. Closing by key needs speed
                                    // at or below it unless toggle mode is on.
                                    if ((playersVeh.Speed <= closeSpeed || (settings[14] == "1"))) // Driving below limit or Toggle on
                                    {
                                        if (settings[14] == "1") // if toggle ON
                                        {
                                            // Field 15 is whole seconds parsed with the current
                                            // culture. For example, "3" gives Wait(3000) before
                                            // the close starts.
                                            int delay = int.Parse(settings[15]) * 1000;//pause before closing
                                            Wait(delay);
                                        }
                                        if (settings[12] == "1") // Closing SLOW
                                        {
                                                // Lowers from the current angle by field 11 per
                                                // step, for at most 151 steps, and snaps shut once
                                                // the angle is at or below one step. From 1.0 with
                                                // step 0.1, it ends after about ten steps.
                                                float rotation = playersVeh.Door((VehicleDoor)door).Angle;
                                                float i = 0f;
                                                for (; i <= 150;)
                                                {
                                                    //every iteration = 20ms
    
                                                    Wait(20);
                                                    playersVeh.Door((VehicleDoor)door).Angle = rotation;
                                                    rotation = rotation - float.Parse(settings[11], CultureInfo.InvariantCulture);
                                                    if (playersVeh.Door((VehicleDoor)door).Angle <= float.Parse(settings[11], CultureInfo.InvariantCulture))
                                                    {
                                                        playersVeh.Door((VehicleDoor)door).Close(); //Closing fully instantly when slowly closing reach min angle
                                                        if (settings[14] == "1") //if toggle ENABLED
                                                        {
                                                            bOpen = false;
                                                        }
                                                        break;
                                                    }
                                                    i++;
                                                }
                                            
                                        }// Closing SLOW END
                                        else
                                        {
                                            playersVeh.Door((VehicleDoor)door).Close();
                                            if (settings[14] == "1") //if toggle ENABLED
                                            {
                                                bOpen = false;
                                            }
                                        }
                                    }
                                }// Close key
                            } // Is on
                        
                    }   // Move to limit ENABLED
                }
                
            }

        }

        /// <summary>
        /// Speed-driven control, active only while bOn is true and field 7 == "1". It opens the
        /// door at or above field 2 speed, and with field 8 and Sprint it swings the door further
        /// and pushes the car. At or below field 3 speed it lowers the door. Because the loops call
        /// Wait, one pass can span many 20 ms steps.
        /// </summary>
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            if (bOn)//on or off
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle playersVeh = Player.Character.CurrentVehicle;
                    // This handler reads fields up to index 21, so door rows need at least 22
                    // fields. ReadSettings only guarantees more than two.
                    vehLine = ReadSettings(playersVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                    if (vehLine != "NADA")
                    {
                        string[] settings = vehLine.Split(',');
                        int door = Convert.ToInt32(settings[1]); //Door
                        float openSpeed = float.Parse(settings[2], CultureInfo.InvariantCulture);//Opening speed (when open)
                        float closeSpeed = float.Parse(settings[3], CultureInfo.InvariantCulture);//Closing speed

                        if (settings[7] == "1") // Open at speed or on-foot-speed
                        {
                            // When field 3 is not below field 2, both this opening block and the
                            // closing check below can run in the same pass.
                            if (playersVeh.Speed >= openSpeed) //Approaching high speed
                            {
                                if (float.Parse(settings[13], CultureInfo.InvariantCulture) <= 0.0001) // If settings open speed is 0 use script speed
                                {
                                    // For example, field 13 "0" gives oeffnWinkl "200", while
                                    // "1.2" is used as is.
                                    oeffnWinkl = 200f.ToString();
                                }
                                else // Otherwise use settings speed
                                {
                                    oeffnWinkl = settings[13];
                                }
                                if (float.Parse(settings[21], CultureInfo.InvariantCulture) <= 0.0001) // If settings brake speed is 0 use script speed
                                {
                                    brakeSpeed = 200f.ToString();
                                }
                                else // Otherwise use settings speed
                                {
                                    brakeSpeed = settings[21];
                                }
                                // Starts from the current angle, so later passes continue from
                                // where the door is. Once the angle is above the target, the loop
                                // body is skipped and keepRais keeps its earlier value.
                                float rotation = playersVeh.Door((VehicleDoor)door).Angle;
                                if (settings[12] == "1") // Opening SLOW
                                {
                                    float i = 0f;
                                    for (; playersVeh.Door((VehicleDoor)door).Angle <= (float.Parse(oeffnWinkl, CultureInfo.InvariantCulture));)
                                    {
                                        //every iteration = 20ms

                                        Wait(20);
                                        // Saved before the increment, so it equals the angle
                                        // written in this step.
                                        keepRais = rotation;
                                        playersVeh.Door((VehicleDoor)door).Angle = rotation;
                                        rotation = rotation + float.Parse(settings[11], CultureInfo.InvariantCulture);
                                        if (playersVeh.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                        {
                                            break;
                                        }
                                        else if (i >= 250)
                                        {
                                            playersVeh.Door((VehicleDoor)door).Open(); //Opening fully instantly when slowly opening is >250 iterations
                                            break;
                                        }
                                        i++;
                                    }
                                    // Cleared here and set again only if the brake swing runs in
                                    // this pass. Otherwise, the next pass that sees it true lowers
                                    // the door.
                                    brkHelp = false;
                                    if (itBreaks && (settings[8] == "1")) // brakePressed and Brake ENABLED
                                    {
                                        float brakeAngle = playersVeh.Door((VehicleDoor)door).Angle;
                                        float i2 = 0f;

                                        // Raises the door by brakeSpeed every 20 ms until it
                                        // reports fully open, the angle reaches 359, the angle
                                        // passes 250 (the loop condition), or about 350 steps have
                                        // run. With the default step of 200, the second write is
                                        // already the start angle plus 200.
                                        for (; playersVeh.Door((VehicleDoor)door).Angle <= (250f);)
                                        {

                                            //every iteration = 20ms
                                            Wait(20);
                                            playersVeh.Door((VehicleDoor)door).Angle = brakeAngle;
                                            brakeAngle = brakeAngle + float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (playersVeh.Door((VehicleDoor)door).isFullyOpen)
                                            {
                                                break;
                                            }

                                            if (playersVeh.Door((VehicleDoor)door).Angle >= 359f)
                                            {
                                                break;
                                            }
                                            else if (i2 >= 350)
                                            {
                                                playersVeh.Door((VehicleDoor)door).Open(); //Opening fully instantly when slowly opening is >350 iterations
                                                break;
                                            }
                                            i2++;
                                        }
                                        // Field 20 is a force along the vehicle's own Y axis. It
                                        // is applied once per pass while the brake is held.
                                        float brakeForce = float.Parse(settings[20], CultureInfo.InvariantCulture);
                                        Vector3 force = new Vector3(0f, brakeForce, 0f);
                                        playersVeh.ApplyForceRelative(force);
                                        brkHelp = true;
                                        rotation = 0f;
                                    }
                                    else
                                    {
                                        if (brkHelp)
                                        {
                                            // Lowers the door by brakeSpeed until it is no longer
                                            // open, or closes it outright after about 350 steps.
                                            float rotation2 = playersVeh.Door((VehicleDoor)door).Angle;

                                            float i2 = 0f;

                                            for (; (playersVeh.Door((VehicleDoor)door).Angle > 0f);)
                                            {
                                                //every iteration = 20ms
                                                Wait(20);
                                                playersVeh.Door((VehicleDoor)door).Angle = rotation2;
                                                rotation2 = rotation2 - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!playersVeh.Door((VehicleDoor)door).isOpen)
                                                {
                                                    break;
                                                }
                                                else if (i2 >= 350)
                                                {
                                                    playersVeh.Door((VehicleDoor)door).Close(); //Closeing fully instantly when slowly opening is >350 iterations
                                                    break;
                                                }
                                                i2++;
                                            }
                                            brkHelp = false;
                                        }
                                        // Puts the door back to the last slow-opening angle, so
                                        // after a brake swing it returns to its raised position.
                                        playersVeh.Door((VehicleDoor)door).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    // Without slow mode, the door opens fully at once on each pass
                                    // above the opening speed.
                                    playersVeh.Door((VehicleDoor)door).Open();
                                }
                            }
                            else
                            {
                                // Below the opening speed, a brake swing from an earlier pass is
                                // lowered again, but only when field 8 is "1".
                                if (settings[8] == "1") //Ignore brake ENABLED
                                {
                                    if (brkHelp)
                                    {
                                        float rotation2 = playersVeh.Door((VehicleDoor)door).Angle;

                                        float i = 0f;
                                        for (; (playersVeh.Door((VehicleDoor)door).Angle > 0f);)
                                        {
                                            //every iteration = 20ms
                                            Wait(20);
                                            playersVeh.Door((VehicleDoor)door).Angle = rotation2;
                                            rotation2 = rotation2 - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (!playersVeh.Door((VehicleDoor)door).isOpen)
                                            {
                                                break;
                                            }
                                            else if (i >= 350)
                                            {
                                                playersVeh.Door((VehicleDoor)door).Close(); //Closeing fully instantly when slowly opening is >350 iterations
                                                break;
                                            }
                                            i++;
                                        }

                                        brkHelp = false;
                                    }
                                }
                            }

                            // Field 3 is the speed at or below which the door is lowered.
                            if (playersVeh.Speed <= closeSpeed)
                            {
                                if (settings[12] == "1") // Closing SLOW
                                {
                                    float rotation = playersVeh.Door((VehicleDoor)door).Angle;
                                    float i = 0f;

                                    for (; i <= 150;)
                                    {
                                        //every iteration = 20ms
                                        Wait(20);
                                        playersVeh.Door((VehicleDoor)door).Angle = rotation;
                                        rotation = rotation - float.Parse(settings[11], CultureInfo.InvariantCulture);
                                        // Once the door is within one step of closed, the rest is
                                        // finished with the larger brakeSpeed step, then the outer
                                        // loop ends.
                                        if (playersVeh.Door((VehicleDoor)door).Angle <= float.Parse(settings[11], CultureInfo.InvariantCulture))
                                        {
                                            float rotation2 = playersVeh.Door((VehicleDoor)door).Angle;

                                            float i2 = 0f;

                                            for (; playersVeh.Door((VehicleDoor)door).Angle > 0f;)
                                            {
                                                //every iteration = 20ms
                                                Wait(20);
                                                playersVeh.Door((VehicleDoor)door).Angle = rotation2;
                                                rotation2 = rotation2 - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!playersVeh.Door((VehicleDoor)door).isOpen)
                                                {
                                                    break;
                                                }
                                                else if (i2 >= 350)
                                                {
                                                    playersVeh.Door((VehicleDoor)door).Close(); //Closeing fully instantly when slowly opening is >350 iterations
                                                    break;
                                                }
                                                i2++;
                                            }
                                            break;
                                        }
                                        i++;
                                    }
                                }// Closing SLOW
                                else
                                {
                                    // Even without slow mode, the door is lowered in brakeSpeed
                                    // steps rather than closed at once. With the default 200, it
                                    // writes the current angle and then that angle minus 200.
                                    float rotation2 = playersVeh.Door((VehicleDoor)door).Angle;
                                    float i = 0f;

                                    for (; playersVeh.Door((VehicleDoor)door).Angle > 0f; )
                                    {
                                        //every iteration = 20ms
                                        Wait(20);
                                        playersVeh.Door((VehicleDoor)door).Angle = rotation2;
                                        rotation2 = rotation2 - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (!playersVeh.Door((VehicleDoor)door).isOpen)
                                        {
                                            break;
                                        }
                                        else if (i >= 350)
                                        {
                                            playersVeh.Door((VehicleDoor)door).Close(); //Closeing fully instantly when slowly opening is >350 iterations
                                            break;
                                        }
                                        i++;
                                    }
                                }
                            }

                        }
                    }

                }
            }
        }
        

        /// <summary>
        /// Scans the file from the top and returns the first non-comment line whose field 0 equals
        /// key and whose field keyT equals which1 (or "1" when keyT is 10). It returns "NADA" when
        /// nothing matches. For example, key "123", keyT 1 and which1 "2" match "123,2,..." but not
        /// "123,3,...". The file is opened on each call, and FileStream throws if it does not
        /// exist.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";

            // Create an instance of StreamReader to read from a file.
            // The using statement also closes the StreamReader.
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs))
            {
                bool found = false;

                // Read lines from the file until a match is found or the end of 
                // the file is reached.
                while ((line = sr.ReadLine()) != null && !found)
                {
                    // Lines starting with # are skipped as comments. The field-count test keeps
                    // vehData[keyT] in range.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        String[] vehData = line.Split(',');
                        string colValue;
                        string verification;
                        // For keyT 10, which1 is ignored and field 10 must be "1".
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
                        // Comparisons are exact and case-sensitive with no trimming, so a space
                        // after a comma stops a field from matching.
                        if (vehData[0] == key && colValue == verification)
                        {
                            keyValue = line;
                            found = true;
                            sr.Close();
                            break;
                        }
                        else
                        {
                            keyValue = "NADA";
                            found = false;
                        }//end
                    }
                }

                sr.Close();
            }

            // Also left in keyValue, so the field holds the last lookup's result.
            return keyValue;
        }
    }
}
