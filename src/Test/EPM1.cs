/*
 * Moves one configured door of the player's current vehicle according to the headlights, the
 * vehicle's speed, the brake control and key presses, using comma-separated rows from
 * ./scripts/moveDoors.ini keyed by the model hash. Every handler first fetches the vehicle's row
 * through ReadSettings, splits it on commas and reads the door index, speeds, step sizes and
 * angles from fixed column positions. The three tick handlers run in turn: the lights handler, the
 * auto handler driven by speed and braking, and PressKeyBrake, which records the brake control in
 * itBreaks for the auto handler to read. Key handlers switch bOn between "Auto" and "Manual", show
 * debug text, and in manual mode open and close the door on configured keys. Each door movement is
 * a loop that writes Angle, waits 20 ms and steps again, with a cap on the number of passes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GTA;
using GTA.Native;


namespace Test
{
    /// <summary>
    /// Fields carry state from one handler call to the next, because every tick and key handler is
    /// a separate entry point.
    /// </summary>
    class EPM1 : GTA.Script
    {
        /// <summary>
        /// Row last returned by ReadSettings, or "NADA"; each handler assigns it before reading it.
        /// </summary>
        private string vehLine;
        /// <summary>
        /// Set after an open when column 14 is "1". That sends GetKeypress into its close branch
        /// during the same key press, and the close branch clears it again.
        /// </summary>
        private bool bOpen = false;
        /// <summary>
        /// Mode text compared literally: "Auto" lets ChopShopExample_Tick run, and "Manual" lets
        /// GetKeypress act even when column 19 is not "1". NumPad0 and NumPad2 set it.
        /// </summary>
        public string bOn = "Auto";
        public int door;
        /// <summary>
        /// Brake state written by PressKeyBrake on every tick that finds a row. The auto handler
        /// reads it to lift the door further and push the vehicle.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// True after a brake lift, so the auto handler knows to lower the door and restore
        /// keepRais once braking stops.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Matched against column 1 when GetKeypress and the auto handler look up their row, so
        /// with 1 they take the row whose column 1 is "1".
        /// </summary>
        public int doorNumb = 1;
        /// <summary>
        /// Last angle written while raising the door toward oeffnWinkl; written back to the door on
        /// ticks without braking, so the door returns to its cruising angle.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target raise angle as text: column 13, or "200" when that column is 0.0001 or less.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Step per pass for brake lifting and for lowering below open speed, kept as text. It is
        /// refreshed only in the open-speed branch, so the lowering branch uses the last value set
        /// there, or "200".
        /// </summary>
        public string brakeSpeed = "200";

        public EPM1()
        {
            // Handlers of one event run in the order they were added. In each tick the lights and
            // auto handlers therefore run before PressKeyBrake, and the auto handler acts on the
            // brake state recorded on the previous tick.
            Tick += GetLightsOnOff_Tick;
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;
        }

        //  LIGHTS ON/OFF   //

        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            // Does nothing on foot. In a vehicle it reads the file on every tick, looking for the
            // row whose column 10 is "1".
            if (Player.Character.isInVehicle())
            {
                Vehicle vehicle = Player.Character.CurrentVehicle;

                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] parameters = vehLine.Split(',');

                    // Column 16 "1" turns on door movement by headlight state; column 9 "1" turns
                    // on status text here and in the other handlers.
                    if (parameters[16] == "1")
                    {
                        //  LIGHTS ON   //
                        
                        if (vehicle.LightsOn)
                        {
                            if (parameters[9] == "1")
                            {
                                Game.DisplayText("LICHT: AN ");
                            }
                            // Column 1 is the door index cast to VehicleDoor; column 17 is the
                            // step per pass and column 18 the target angle.
                            int doorNumber = System.Convert.ToInt32(parameters[1]);
                            float currentAngle = vehicle.Door((VehicleDoor)doorNumber).Angle;

                            // Once the door is at or above the target, the raise is skipped, so
                            // later ticks with the lights on do nothing.
                            if (currentAngle < float.Parse(parameters[18], CultureInfo.InvariantCulture))
                            {
                                // Writes currentAngle before adding the step, so the first pass
                                // rewrites the current angle. Example: angle 0, step 10, target 30
                                // writes 0, 10, 20, 30; the check after writing 30 calls Open()
                                // and stops.
                                for (float i = 0; vehicle.Door((VehicleDoor)doorNumber).Angle <= float.Parse(parameters[18], CultureInfo.InvariantCulture); i++)
                                {
                                    Wait(20);
                                    keepRais = currentAngle;
                                    vehicle.Door((VehicleDoor)doorNumber).Angle = currentAngle;
                                    currentAngle += float.Parse(parameters[17], CultureInfo.InvariantCulture);
                                    if (vehicle.Door((VehicleDoor)doorNumber).Angle >= float.Parse(parameters[18], CultureInfo.InvariantCulture))
                                    {
                                        vehicle.Door((VehicleDoor)doorNumber).Open();
                                        break;
                                    }
                                    // This guard compares the computed angle, not a pass count,
                                    // and snaps the door open once the angle reaches 250.
                                    if (currentAngle >= 250)
                                    {
                                        vehicle.Door((VehicleDoor)doorNumber).Open();
                                        break;
                                    }
                                }
                            }
                        }

                        //  LIGHTS OFF   //
                        
                        else
                        {
                            if (parameters[9] == "1")
                            {
                                Game.DisplayText("LICHT: AUS ");
                            }
                            int doorNumber = System.Convert.ToInt32(parameters[1]);
                            float angle = vehicle.Door((VehicleDoor)doorNumber).Angle;
                            float counter = 0;

                            // Lowers by column 17 per pass while the angle is above zero, stopping
                            // with Close() once the door no longer reports open or after 251
                            // passes counted in counter. A closed door skips the loop, so later
                            // ticks with the lights off cost only the row lookup.
                            for (; vehicle.Door((VehicleDoor)doorNumber).Angle > 0; )
                            {
                                Wait(20);
                                vehicle.Door((VehicleDoor)doorNumber).Angle = angle;
                                angle -= float.Parse(parameters[17], CultureInfo.InvariantCulture);
                                if (!vehicle.Door((VehicleDoor)doorNumber).isOpen)
                                {
                                    vehicle.Door((VehicleDoor)doorNumber).Close();
                                    break;
                                }
                                if (counter >= 250)
                                {
                                    vehicle.Door((VehicleDoor)doorNumber).Close();
                                    break;
                                }
                                counter++;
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
                Vehicle vehicle = Player.Character.CurrentVehicle;

                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] parameters = vehLine.Split(',');

                    // Holding the game's MoveBackward control counts as braking, and both flags
                    // clear on the first tick without it. Without a row whose column 10 is "1",
                    // the flags keep their last values.
                    if (Game.isGameKeyPressed(GameKey.MoveBackward))
                    {
                        itBreaks = true;
                        brakePressed = true;

                        if (parameters[9] == "1")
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
        
        /// <summary>
        /// Clears both brake flags when a key whose name is "Down" is pressed, using the same row
        /// lookup as PressKeyBrake.
        /// </summary>
        private void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle vehicle = Player.Character.CurrentVehicle;

                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] parameters = vehLine.Split(',');

                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;

                        if (parameters[9] == "1")
                        {
                            Game.DisplayText("Bremse: " + brakePressed);
                        }
                    }
                }
            }
        }

        //  PLUGIN SETTINGS //
        
        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // NumPad0 selects auto mode and, when column 9 is "1", shows speed, mode and row.
            // NumPad2 selects manual mode. NumPad8 shows the row in debug mode and otherwise the
            // model hash, which is the value column 0 of a row must hold. Other keys do nothing.
            switch (e.Key)
            {
                case Keys.NumPad0:
                    bOn = "Auto";
                    Game.DisplayText("EPM: AUTO", 15000);
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle Fahrzeug = Player.Character.CurrentVehicle;

                        vehLine = ReadSettings(Fahrzeug.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                        if (vehLine != "NADA")
                        {
                            string[] parameters = vehLine.Split(',');

                            if (parameters[9] == "1")
                            {
                                string state = bOn.ToString();
                                Game.DisplayText("Speed: " + Fahrzeug.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;
                
                // Manual mode only stops the auto handler; GetKeypress still needs its own column
                // checks before it moves the door.
                case Keys.NumPad2:
                    Game.DisplayText("EPM: MANUAL", 15000);
                    bOn = "Manual";
                    break;
                
                case Keys.NumPad8:
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle Fahrzeug = Player.Character.CurrentVehicle;

                        vehLine = ReadSettings(Fahrzeug.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
                        if (vehLine != "NADA")
                        {
                            string[] parameters = vehLine.Split(',');

                            if (parameters[9] == "1")
                            {
                                string state = bOn.ToString();
                                Game.DisplayText("Speed: " + Fahrzeug.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                // With debug off, only the model hash is shown, so a row can be
                                // written for this vehicle.
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                            }
                        }
                        else
                        {
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                        }        
                    }
                    break;
                
                case Keys.NumPad1:
                    break;
                
                default:
                    break;
            }
        }
 
        //  OPEN DOORS  //

        private void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle Fahrzeug = Player.Character.CurrentVehicle;

                // Looks up the row whose column 1 equals doorNumb, not the column-10 row used by
                // the lights and brake handlers. Because ReadSettings returns the first match for
                // each rule, a model can have different rows for these uses.
                vehLine = ReadSettings(Fahrzeug.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] parameters = vehLine.Split(',');
                
                    // Key control needs column 8 "0" or "2" and column 6 "1", and then either
                    // manual mode or column 19 "1".
                    if ((parameters[8] == "0" || parameters[8] == "2") && parameters[6] == "1")
                    {
                        if (bOn == "Manual" | parameters[19] == "1")
                        {
                            // & binds tighter than |, so this reads: key equals column 4, or
                            // column 14 is "1" and key equals column 5. Key names are compared
                            // with the Keys enum name text, such as "NumPad5".
                            if (e.Key.ToString() == parameters[4] | parameters[14] == "1" & e.Key.ToString() == parameters[5])
                            {
                                int door = System.Convert.ToInt32(parameters[1]);
                                // The first angle written is one step (column 11), not the door's
                                // current angle.
                                float anglePlus = float.Parse(parameters[11], CultureInfo.InvariantCulture);

                                // Column 12 "1" selects stepped motion; any other value snaps the
                                // door with Open() or Close().
                                if (parameters[12] == "1")
                                {
                                    // Raises by column 11 every 20 ms until the door reports fully
                                    // open, at most 251 passes, then snaps it open. Example: step
                                    // 5 writes 5, 10, 15 and so on.
                                    for (float i = 0; Fahrzeug.Door((VehicleDoor)door).isFullyOpen == false; i++)
                                    {
                                        Wait(20);
                                        Fahrzeug.Door((VehicleDoor)door).Angle = anglePlus;
                                        anglePlus += float.Parse(parameters[11], CultureInfo.InvariantCulture);
                                        if (Fahrzeug.Door((VehicleDoor)door).isFullyOpen)
                                        {
                                            Fahrzeug.Door((VehicleDoor)door).Open();

                                            if (parameters[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                            }
                                        if (i >= 250)
                                        {
                                            Fahrzeug.Door((VehicleDoor)door).Open();
                                            if (parameters[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                    }
                                }

                                else
                                {
                                    Fahrzeug.Door((VehicleDoor)door).Open();
                                    if (parameters[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }
                            }
                            // Runs when the key matches column 5 or bOpen was just set. With
                            // column 14 "1", the key press that opened the door also closes it
                            // after the delay.
                            if (e.Key.ToString() == parameters[5] | bOpen)
                            {
                                // Stores the door index in the door field.
                                door = System.Convert.ToInt32(parameters[1]);
                                float closeSpeed = float.Parse(parameters[2], CultureInfo.InvariantCulture);
                                // Closing needs speed at or below column 2 unless column 14 is
                                // "1"; the auto handler uses column 2 as its open speed.
                                if (Fahrzeug.Speed <= closeSpeed | parameters[14] == "1")
                                {
                                    if (parameters[14] == "1")
                                    {
                                        // Column 15 holds whole seconds, parsed with the current
                                        // culture; "3" pauses this handler for 3000 ms. A value
                                        // that is not an integer makes int.Parse throw
                                        // FormatException.
                                        int delay = int.Parse(parameters[15]) * 1000;
                                        Wait(delay);
                                    }

                                    if (parameters[12] == "1")
                                    {
                                        float doorAngle = Fahrzeug.Door((VehicleDoor)door).Angle;
                                        // Lowers from the current angle by column 11, at most 151
                                        // passes, and snaps closed once the written angle is
                                        // within one step of zero. Example: angle 30, step 10
                                        // writes 30, 20, 10, and the check after writing 10 closes
                                        // the door.
                                        for (float i = 0; i <= 150; i++)
                                        {
                                            Wait(20);
                                            Fahrzeug.Door((VehicleDoor)door).Angle = doorAngle;
                                            doorAngle -= float.Parse(parameters[11], CultureInfo.InvariantCulture);
                                            if (Fahrzeug.Door((VehicleDoor)door).Angle <= float.Parse(parameters[11], CultureInfo.InvariantCulture))
                                            {
                                                Fahrzeug.Door((VehicleDoor)door).Close();

                                                if (parameters[14] == "1")
                                                {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                        }
                                    }

                                    else
                                    {
                                        Fahrzeug.Door((VehicleDoor)door).Close();
                                        if (parameters[14] == "1")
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
        
        //  AUTO MODE   //
        
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            // Runs only in auto mode, and column 7 "1" enables speed control for the row. Column 2
            // is the open speed and column 3 the close speed; if a speed meets both, the open and
            // close sections both run in the same tick.
            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle Fahrzeug = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(Fahrzeug.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
                    if (vehLine != "NADA")
                    {
                        string[] parameters = vehLine.Split(',');

                        int door = System.Convert.ToInt32(parameters[1]);
                        float openSpeed = float.Parse(parameters[2], CultureInfo.InvariantCulture);
                        float closeSpeed = float.Parse(parameters[3], CultureInfo.InvariantCulture);

                        if (parameters[7] == "1")
                        {
                            //OPENING DOOR
                            if (Fahrzeug.Speed >= openSpeed)
                            {
                                // A value at or below 0.0001 counts as unset and falls back to
                                // "200".
                                if (float.Parse(parameters[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = "200";
                                }
                                else
                                {
                                    oeffnWinkl = parameters[13];
                                }
                                if (float.Parse(parameters[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = "200";
                                }
                                else
                                {
                                    brakeSpeed = parameters[21];
                                }
                                float currentAngle = Fahrzeug.Door((VehicleDoor)door).Angle;

                                if (parameters[12] == "1")
                                {
                                    // Raises by column 11 toward oeffnWinkl and records each
                                    // written angle in keepRais. If the door already sits above
                                    // the target, for example after a brake lift, the loop does
                                    // not run and keepRais keeps its earlier value.
                                    for (float i = 0; Fahrzeug.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++)
                                    {
                                        Wait(20);
                                        keepRais = currentAngle;
                                        Fahrzeug.Door((VehicleDoor)door).Angle = currentAngle;
                                        currentAngle += float.Parse(parameters[11], CultureInfo.InvariantCulture);
                                        if (Fahrzeug.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                        {
                                            break;
                                        }
                                        if (i >= 250)
                                        {
                                            Fahrzeug.Door((VehicleDoor)door).Open();
                                            break;
                                        }
                                    }

                                    brkHelp = false;
                                    // While braking on a row with column 8 "1" or "2", lifts the
                                    // door further in brakeSpeed steps. It stops when the door
                                    // reports fully open, when the angle passes 359, or after 251
                                    // passes, then pushes the vehicle by column 20 along its own Y
                                    // axis and sets brkHelp.
                                    if (itBreaks && (parameters[8] == "1" || parameters[8] == "2"))
                                    {
                                        float doorAngle = Fahrzeug.Door((VehicleDoor)door).Angle;
                                        for (float i = 0; Fahrzeug.Door((VehicleDoor)door).Angle <= 359; i++)
                                        {
                                            Wait(20);
                                            Fahrzeug.Door((VehicleDoor)door).Angle = doorAngle;
                                            doorAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (Fahrzeug.Door((VehicleDoor)door).isFullyOpen)
                                            {
                                                break;
                                            }
                                            if (i >= 250)
                                            {
                                                Fahrzeug.Door((VehicleDoor)door).Open();
                                                break;
                                            }
                                        }

                                        var brakeForce = float.Parse(parameters[20], CultureInfo.InvariantCulture);
                                        var force = new Vector3(0, brakeForce, 0);
                                        Fahrzeug.ApplyForceRelative(force);
                                        brkHelp = true;
                                        currentAngle = 0;
                                    }
                                    else
                                    {
                                        // The first tick without braking after a lift lowers the
                                        // door by brakeSpeed until it no longer reports open, then
                                        // clears brkHelp. Every tick without braking then writes
                                        // keepRais back to the door.
                                        if (brkHelp)
                                        {
                                            float doorAngle = Fahrzeug.Door((VehicleDoor)door).Angle;
                                            for (float i = 0; Fahrzeug.Door((VehicleDoor)door).Angle > 0; i++)
                                            {
                                                Wait(20);
                                                Fahrzeug.Door((VehicleDoor)door).Angle = doorAngle;
                                                doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (Fahrzeug.Door((VehicleDoor)door).isOpen == false)
                                                {
                                                    break;
                                                }
                                                if (i >= 250)
                                                {
                                                    Fahrzeug.Door((VehicleDoor)door).Close();
                                                    break;
                                                }
                                            }
                                            brkHelp = false;
                                        }
                                        Fahrzeug.Door((VehicleDoor)door).Angle = keepRais;
                                    }
                                }

                                else
                                {
                                    // Without stepped motion the door is snapped open on every
                                    // tick at or above open speed.
                                    Fahrzeug.Door((VehicleDoor)door).Open();
                                }
                            }
                            else
                            {
                                // Below open speed, rows with column 8 "1" or "2" lower the door
                                // by brakeSpeed. They stop with Close() once the angle is about
                                // zero, the door reports closed, or 351 passes have run.
                                if (parameters[8] == "1" || parameters[8] == "2")
                                {
                                    float doorAngle = Fahrzeug.Door((VehicleDoor)door).Angle;
                                    for (float i = 0; Fahrzeug.Door((VehicleDoor)door).Angle > 0; i++)
                                    {
                                        Wait(20);
                                        Fahrzeug.Door((VehicleDoor)door).Angle = doorAngle;
                                        doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (Fahrzeug.Door((VehicleDoor)door).Angle <= 0.001)
                                        {
                                            Fahrzeug.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        if (Fahrzeug.Door((VehicleDoor)door).isOpen == false)
                                        {
                                            Fahrzeug.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        if (i >= 350)
                                        {
                                            Fahrzeug.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                    }
                                }
                            }

                            //CLOSING DOOR
                            if (Fahrzeug.Speed <= closeSpeed)
                            {
                                // At or below close speed, stepped closing by column 11 applies
                                // only to rows with column 8 "0" or "2" and column 12 "1"; other
                                // rows are snapped closed with Close() on every such tick.
                                if ((parameters[8] == "0" || parameters[8] == "2") && parameters[12] == "1")
                                {
                                    float angle = Fahrzeug.Door((VehicleDoor)door).Angle;

                                    // Capped at 351 passes; it stops early with Close() once the
                                    // written angle is within one step of zero.
                                    for (float i = 0; i <= 350; i++)
                                    {
                                        Wait(20);
                                        Fahrzeug.Door((VehicleDoor)door).Angle = angle;
                                        angle -= float.Parse(parameters[11], CultureInfo.InvariantCulture);
                                        if (Fahrzeug.Door((VehicleDoor)door).Angle <= float.Parse(parameters[11], CultureInfo.InvariantCulture))
                                        {
                                            Fahrzeug.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                    }
                                }

                                else
                                {
                                    Fahrzeug.Door((VehicleDoor)door).Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        //  ReadSettings    //
        
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            // Returns the first non-comment row whose column 0 equals key and whose column keyT
            // equals which1, or "NADA" when none matches. For keyT 10 the expected value is always
            // "1", whatever which1 holds. Example: key "123", keyT 1 and which1 "1" match
            // "123,1,..." but not "123,2,...".
            lineValue = "no";
            keyValue = "NADA";
            // The file is opened again on every call; if it is missing, FileStream throws and the
            // calling handler ends there.
            using (var stream = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(stream))
            {
                bool found = false;
                while ((line = reader.ReadLine()) != null && !found)
                {
                    // Lines starting with "#" are comments. Rows with keyT or fewer fields are
                    // skipped so that vehData[keyT] exists. Fields are compared exactly as
                    // written, so spaces around commas stop a match. The auto handler reads up to
                    // column 21, so its rows need at least 22 fields.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        String[] vehData = line.Split(',');
                        string colValue;
                        string verification;
                        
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

                        // Column 0 must equal the model hash as decimal text, as produced by
                        // Model.Hash.ToString() in the callers.
                        if (vehData[0] == key && colValue == verification)
                        {
                            keyValue = line;
                            found = true;
                            reader.Close();
                            break;
                        }
                        else
                        {
                            // Reset after each row that does not match, so "NADA" is returned
                            // unless a later row matches.
                            keyValue = "NADA";
                            found = false;
                        }
                    }
                }
                reader.Close();
                return keyValue;
            }
        }
    }
}
