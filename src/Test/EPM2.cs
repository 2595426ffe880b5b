/*
 * Animates one door of the player's current vehicle using comma-separated settings in
 * ./scripts/moveDoors.ini, where each line is keyed by the vehicle model hash in column 0. The
 * constructor subscribes three per-tick handlers, for headlights, speed and the brake key. It also
 * subscribes two key handlers, one for mode switching and one for manual open and close. Each
 * handler that needs settings calls ReadSettings on every run, gets back the matching line or
 * "NADA", and reads fixed column positions from it. State is shared through fields: bOn (Auto or
 * Manual) decides whether the speed tick or the manual keys act, itBreaks carries the brake key
 * into the speed tick, and keepRais holds the last raised angle. Animated moves write a new angle
 * every 20 ms through Wait, so a handler stays inside its loop until the move ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Media;
using System.Windows.Forms;
using GTA;
using GTA.Native;


namespace Test
{
    /// <summary>
    /// Each handler looks up the player's current vehicle afresh and does nothing while the player
    /// is on foot.
    /// </summary>
    class EPM2 : GTA.Script
    {
        /// <summary>
        /// Most recent line returned by ReadSettings; every handler overwrites it before splitting
        /// it, so its value only matters inside the handler that just read it.
        /// </summary>
        string vehLine;
        /// <summary>
        /// Door index taken from column 1 when GetKeypress closes a door.
        /// </summary>
        public int door;
        /// <summary>
        /// Result buffer of ReadSettings, reset to "NADA" at the start of each call and replaced by
        /// the matching line when one is found.
        /// </summary>
        public string keyValue;
        public string lineValue;
        /// <summary>
        /// Read buffer used by ReadSettings; the string arrays named line inside the handlers are
        /// locals that hide this field.
        /// </summary>
        public string line;
        /// <summary>
        /// Last angle written while raising a door, set by both the headlight loop and the speed
        /// loop; ChopShopExample_Tick writes it back to the door when no brake assist runs.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Upper angle for the speed-triggered raise, taken from column 13, or "200" when that
        /// column parses to 0.0001 or less.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Per-step angle change for the brake raise and the low-speed lowering, taken from column
        /// 21 with the same "200" fallback. The lowering branch reads whatever value the last raise
        /// stored, so it stays "200" until a raise has run.
        /// </summary>
        public string brakeSpeed = "200";
        /// <summary>
        /// Set when a door opens through a line whose column 14 is "1"; this makes the close block
        /// of GetKeypress run in the same key press, and the flag is cleared once that close
        /// completes.
        /// </summary>
        bool bOpen = false;
        /// <summary>
        /// Mode switched by NumPad0 and NumPad2: "Auto" enables ChopShopExample_Tick, and "Manual"
        /// enables the key handling in GetKeypress, which column 19 set to "1" also allows in Auto.
        /// </summary>
        public string bOn = "Auto";
        /// <summary>
        /// True while the MoveBackward game key is held, as sampled by PressKeyBrake; it only
        /// updates for models that have a line with column 10 set to "1".
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// Reset before each brake check in ChopShopExample_Tick and set true after the brake force
        /// is applied.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Value that ReadSettings matches against column 1 for the door line; with 2,
        /// ChopShopExample_Tick and GetKeypress only use lines whose column 1 is "2".
        /// </summary>
        public int doorNumb = 2;

        /// <summary>
        /// With a standard multicast event the tick handlers run in subscription order, so
        /// ChopShopExample_Tick reads the itBreaks value that PressKeyBrake set on the previous
        /// tick.
        /// </summary>
        public EPM2()
        {
            Tick += new EventHandler(GetLightsOnOff_Tick);
            Tick += new EventHandler(ChopShopExample_Tick);
            Tick += new EventHandler(PressKeyBrake);
            KeyDown += new GTA.KeyEventHandler(ChopShopExample_KeyDown);
            KeyDown += new GTA.KeyEventHandler(GetKeypress);
        }
        /// <summary>
        /// Moves the door named in column 1 to follow the headlights, using the model's column-10
        /// line. Column 16 must be "1", column 18 gives the angle to reach with the lights on, and
        /// column 17 gives the step per 20 ms.
        /// </summary>
        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] line = vehLine.Split(',');
                    // The else below pairs with the inner LightsOn test, so the lowering branch
                    // also only runs when column 16 is "1".
                    if (line[16] == "1")
                        if (playerVeh.LightsOn)
                        {
                            if (line[9] == "1")
                                Game.DisplayText("LICHT: AN ");
                            int numb = System.Convert.ToInt32(line[1]);
                            float doorAngle = playerVeh.Door((VehicleDoor)numb).Angle;
                            String lightsAngle = line[18];
                            // The door only animates while it is below the target, so later ticks
                            // skip the loop once it gets there.
                            if (doorAngle < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                // Each pass writes the current angle, then adds the column-17 step
                                // and waits 20 ms. The loop condition and the check below both
                                // stop once the door reads at or above the target, and Open() is
                                // then called.
                                for (int kl = 0; playerVeh.Door((VehicleDoor)numb).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture); kl++)
                                {
                                    Wait(20);
                                    keepRais = doorAngle;
                                    playerVeh.Door((VehicleDoor)numb).Angle = doorAngle;
                                    doorAngle += float.Parse(line[17], CultureInfo.InvariantCulture);
                                    if (playerVeh.Door((VehicleDoor)numb).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        playerVeh.Door((VehicleDoor)numb).Open();
                                        break;
                                    }
                                    // Cap on the written angle: with a step of 5 starting from 0,
                                    // doorAngle reaches 250 after 50 passes.
                                    if (doorAngle >= 250)
                                    {
                                        playerVeh.Door((VehicleDoor)numb).Open();
                                        break;
                                    }
                                }

                            }
                        }
                        else
                        {
                            if (line[9] == "1")
                                Game.DisplayText("LICHT: AUS ");
                            int numb = System.Convert.ToInt32(line[1]);
                            float doorAngle = playerVeh.Door((VehicleDoor)numb).Angle;
                            float t2 = 0;
                            // Lowers the door by the column-17 step every 20 ms while its angle is
                            // above 0, ending with Close() when it stops reporting isOpen or on
                            // the 251st pass counted by t2. Because the condition reads the live
                            // angle, this repeats on every tick in which the lights are off and
                            // the door is still above 0.
                            for (int kl = 0; playerVeh.Door((VehicleDoor)numb).Angle > 0; kl++)
                            {
                                Wait(20);
                                playerVeh.Door((VehicleDoor)numb).Angle = doorAngle;
                                doorAngle -= float.Parse(line[17], CultureInfo.InvariantCulture);
                                if (!playerVeh.Door((VehicleDoor)numb).isOpen)
                                {
                                    playerVeh.Door((VehicleDoor)numb).Close();
                                    break;
                                }
                                if (t2 >= 250)
                                {
                                    playerVeh.Door((VehicleDoor)numb).Close();
                                    break;
                                }
                                t2++;
                            }

                        }
                }
            }
        }
        /// <summary>
        /// Mirrors the MoveBackward game key into itBreaks and brakePressed on every tick, for the
        /// speed animation to read. Nothing changes for models without a column-10 line, so the
        /// flags keep their last value.
        /// </summary>
        private void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle PlayerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(PlayerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] line = vehLine.Split(',');
                    if (Game.isGameKeyPressed(GameKey.MoveBackward))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (line[9] == "1")
                            Game.DisplayText("Bremse: " + brakePressed);
                    }
                    else
                    {
                        itBreaks = false;
                        brakePressed = false;
                    }
                }
            }
        }
        private void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] line = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (line[9] == "1")
                            Game.DisplayText("Bremse: " + brakePressed);
                    }
                }
            }
        }
        /// <summary>
        /// NumPad0 switches to Auto and NumPad2 to Manual, each with a 15-second notice; NumPad8
        /// shows information about the current vehicle.
        /// </summary>
        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            string state;
            switch (e.Key)
            {
                case Keys.NumPad0:
                    bOn = "Auto";
                    Game.DisplayText("EPM: AUTO", 15000);
                    // When column 9 of the model's column-10 line is "1", this also shows the
                    // speed, the mode and the raw line with a space after each comma.
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle playerVeh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] line = vehLine.Split(',');
                            if (line[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + playerVeh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;

                case Keys.NumPad2:
                    Game.DisplayText("EPM: MANUAL", 15000);
                    bOn = "Manual";
                    break;

                // Shows the debug line when column 9 is "1"; otherwise, or when no line exists, it
                // shows the model hash, which is the value ReadSettings matches against column 0.
                case Keys.NumPad8:
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle playerVeh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA")
                        {
                            string[] line = vehLine.Split(',');
                            if (line[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + playerVeh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                        }
                        else
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                    }
                    break;

                case Keys.NumPad1:
                    break;
            }
        }


        /// <summary>
        /// Manual door control from the door line, the one whose column 1 equals doorNumb. Column 6
        /// must be "1", column 8 must be "0" or "2", and either the mode is Manual or column 19 is
        /// "1". Column 4 names the open key and column 5 the close key, both compared with the key
        /// name as text.
        /// </summary>
        private void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] line = vehLine.Split(',');
                    if (((line[8] == "0") || (line[8] == "2")) && (line[6] == "1"))
                        if (bOn == "Manual" | line[19] == "1")
                        {


                            // When column 14 is "1", the column-5 key also opens the door, and the
                            // open sets bOpen so that the close block later in this same call runs
                            // right after it.
                            if ((e.Key.ToString() == line[4]) | ((line[14] == "1") & (e.Key.ToString() == line[5])))
                            {
                                int numb = System.Convert.ToInt32(line[1]);
                                // The animated open starts from the step value itself rather than
                                // the door's current angle, and grows by the same column-11 step
                                // every 20 ms.
                                float openAngle = float.Parse(line[11], CultureInfo.InvariantCulture);
                                if (line[12] == "1")
                                {
                                    // Stops when the door reports fully open or on the 251st pass
                                    // (kl reaching 250), and calls Open() in both cases.
                                    for (int kl = 0; !playerVeh.Door((VehicleDoor)numb).isFullyOpen; kl++)
                                    {
                                        Wait(20);
                                        playerVeh.Door((VehicleDoor)numb).Angle = openAngle;
                                        openAngle += float.Parse(line[11], CultureInfo.InvariantCulture);
                                        if (playerVeh.Door((VehicleDoor)numb).isFullyOpen)
                                        {
                                            playerVeh.Door((VehicleDoor)numb).Open();
                                            if (line[14] == "1")
                                                bOpen = true;
                                            break;
                                        }
                                        else if (kl >= 250)
                                        {
                                            playerVeh.Door((VehicleDoor)numb).Open();
                                            if (line[14] == "1")
                                                bOpen = true;
                                            break;
                                        }
                                    }

                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)numb).Open();
                                    if (line[14] == "1")
                                        bOpen = true;
                                }
                            }
                            // Runs for the close key or when bOpen was just set. Column 2 is the
                            // highest speed at which a close is allowed, and column 14 set to "1"
                            // skips that speed check.
                            if ((e.Key.ToString() == line[5]) | bOpen)
                            {
                                door = System.Convert.ToInt32(line[1]);
                                float closeSpeed = float.Parse(line[2], CultureInfo.InvariantCulture);
                                if ((playerVeh.Speed <= closeSpeed) | (line[14] == "1"))
                                {
                                    if (line[14] == "1")
                                    {
                                        // Column 15 is a delay in seconds: "3" gives Wait(3000),
                                        // and this handler does not return during the wait.
                                        int delay = (int.Parse(line[15]) * 1000);
                                        Wait(delay);
                                    }
                                    if (line[12] == "1")
                                    {
                                        float closeAngle = playerVeh.Door((VehicleDoor)door).Angle;
                                        // Lowers the door from its current angle by the column-11
                                        // step for up to 151 passes, and closes it once it reads
                                        // at or below one step. If the passes run out first,
                                        // Close() is not called and bOpen stays set.
                                        for (float ste = 0.0F; ste <= 150.0F; ste++)
                                        {
                                            Wait(20);
                                            playerVeh.Door((VehicleDoor)door).Angle = closeAngle;
                                            closeAngle -= float.Parse(line[11], CultureInfo.InvariantCulture);
                                            if (playerVeh.Door((VehicleDoor)door).Angle <= float.Parse(line[11], CultureInfo.InvariantCulture))
                                            {
                                                playerVeh.Door((VehicleDoor)door).Close();
                                                if (line[14] == "1")
                                                    bOpen = false;
                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        playerVeh.Door((VehicleDoor)door).Close();
                                        if (line[14] == "1")
                                            bOpen = false;
                                    }
                                }
                            }
                        }
                }
            }
        }
        /// <summary>
        /// Automatic door animation, active only in Auto mode and only when column 7 of the door
        /// line is "1". The door rises at or above the column-2 speed and closes at or below the
        /// column-3 speed. Both checks run in the same tick, so when column 3 is not below column
        /// 2, a single tick can raise the door and then lower it.
        /// </summary>
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle playerVeh = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                    if (vehLine != "NADA")
                    {
                        string[] line = vehLine.Split(',');
                        int numb = System.Convert.ToInt32(line[1]);
                        float openSpeed = float.Parse(line[2], CultureInfo.InvariantCulture);
                        float closeSpeed = float.Parse(line[3], CultureInfo.InvariantCulture);
                        if (line[7] == "1")
                        {
                            if (playerVeh.Speed >= openSpeed)
                            {
                                // Example: column 13 "0" gives a limit of 200, while "45" gives
                                // 45.
                                if (float.Parse(line[13], CultureInfo.InvariantCulture) <= 0.0001)
                                    oeffnWinkl = "200";
                                else
                                    oeffnWinkl = line[13];

                                if (float.Parse(line[21], CultureInfo.InvariantCulture) <= 0.0001)
                                    brakeSpeed = "200";
                                else
                                    brakeSpeed = line[21];
                                float doorAngle = playerVeh.Door((VehicleDoor)numb).Angle;
                                if (line[12] == "1")
                                {
                                    // Raises the door from its current angle by the column-11 step
                                    // every 20 ms until it reads at or above oeffnWinkl, storing
                                    // each written angle in keepRais; on the 251st pass it calls
                                    // Open() instead. Because the loop reads the live angle, a
                                    // door already past the limit is left as it is.
                                    for (int kl = 0; playerVeh.Door((VehicleDoor)numb).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); kl++)
                                    {
                                        Wait(20);
                                        keepRais = doorAngle;
                                        playerVeh.Door((VehicleDoor)numb).Angle = doorAngle;
                                        doorAngle += float.Parse(line[11], CultureInfo.InvariantCulture);
                                        if (playerVeh.Door((VehicleDoor)numb).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                        {
                                            break;
                                        }
                                        if (kl >= 250)
                                        {
                                            playerVeh.Door((VehicleDoor)numb).Open();
                                            break;
                                        }
                                    }
                                    brkHelp = false;
                                    // Brake assist needs itBreaks and a column 8 of "1" or "2".
                                    // The door rises by brakeSpeed every 20 ms up to 359 and stops
                                    // when fully open or after 251 passes; column 20 is then
                                    // applied as a force along the vehicle's relative Y axis.
                                    if (itBreaks && ((line[8] == "1") || (line[8] == "2")))
                                    {
                                        float brakeAngle = playerVeh.Door((VehicleDoor)numb).Angle;
                                        for (int tv = 0; playerVeh.Door((VehicleDoor)numb).Angle <= 359; tv++)
                                        {
                                            Wait(20);
                                            playerVeh.Door((VehicleDoor)numb).Angle = brakeAngle;
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if ((playerVeh.Door((VehicleDoor)numb).isFullyOpen))
                                            {
                                                break;
                                            }

                                            else if (tv >= 250)
                                            {
                                                playerVeh.Door((VehicleDoor)numb).Open();
                                                break;
                                            }
                                        }

                                        // The force is applied once per tick for as long as the
                                        // brake key stays held above the opening speed.
                                        float brakeForce = float.Parse(line[20], CultureInfo.InvariantCulture);
                                        Vector3 force = new Vector3(0.0f, brakeForce, 0.0f);
                                        playerVeh.ApplyForceRelative(force);
                                        brkHelp = true;
                                        doorAngle = 0;
                                    }
                                    else
                                    {
                                        if (brkHelp == true)
                                        {
                                            float closeAngle = playerVeh.Door((VehicleDoor)numb).Angle;
                                            for (int tv = 0; playerVeh.Door((VehicleDoor)numb).Angle > 0; tv++)
                                            {
                                                Wait(20);
                                                playerVeh.Door((VehicleDoor)numb).Angle = closeAngle;
                                                closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!playerVeh.Door((VehicleDoor)numb).isOpen)
                                                {
                                                    break;
                                                }
                                                if (tv >= 250)
                                                {
                                                    playerVeh.Door((VehicleDoor)numb).Close();
                                                    break;
                                                }

                                            }
                                            brkHelp = false;
                                        }
                                        // Without brake assist, the door is set back to the last
                                        // angle the raise loop wrote.
                                        playerVeh.Door((VehicleDoor)numb).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    // Without animation (column 12 not "1"), Open() is called on
                                    // every tick spent at or above the opening speed.
                                    playerVeh.Door((VehicleDoor)numb).Open();
                                }
                            }
                            else
                            {
                                // Below the opening speed, lines with column 8 "1" or "2" lower
                                // the door by brakeSpeed every 20 ms. The door is closed when it
                                // reads 0.001 or less, when it stops reporting open, or on the
                                // 351st pass.
                                if ((line[8] == "1") || (line[8] == "2"))
                                {
                                    float closeAngle = playerVeh.Door((VehicleDoor)numb).Angle;
                                    for (int tv = 0; playerVeh.Door((VehicleDoor)numb).Angle > 0; tv++)
                                    {
                                        Wait(20);
                                        playerVeh.Door((VehicleDoor)numb).Angle = closeAngle;
                                        closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (playerVeh.Door((VehicleDoor)numb).Angle <= 0.001)
                                        {
                                            playerVeh.Door((VehicleDoor)numb).Close();
                                            break;
                                        }
                                        if (!(playerVeh.Door((VehicleDoor)numb).isOpen))
                                        {
                                            playerVeh.Door((VehicleDoor)numb).Close();
                                            break;
                                        }
                                        if (tv >= 350)
                                        {
                                            playerVeh.Door((VehicleDoor)numb).Close();
                                            break;
                                        }
                                    }

                                }
                            }
                            // At or below the column-3 speed, modes "0" and "2" with animation
                            // lower the door by the column-11 step for up to 351 passes and close
                            // it once it reads at or below one step. Otherwise Close() is called
                            // at once on every such tick.
                            if (playerVeh.Speed <= closeSpeed)
                            {
                                if (((line[8] == "0") || (line[8] == "2")) && (line[12] == "1"))
                                {
                                    float veloMAX = playerVeh.Door((VehicleDoor)numb).Angle;
                                    for (float ste = 0.0f; ste <= 350.0f; ste++)
                                    {
                                        Wait(20);
                                        playerVeh.Door((VehicleDoor)numb).Angle = veloMAX;
                                        veloMAX -= float.Parse(line[11], CultureInfo.InvariantCulture);
                                        if (playerVeh.Door((VehicleDoor)numb).Angle <= float.Parse(line[11], CultureInfo.InvariantCulture))
                                        {
                                            playerVeh.Door((VehicleDoor)numb).Close();
                                            break;
                                        }
                                    }

                                }
                                else
                                {
                                    playerVeh.Door((VehicleDoor)numb).Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-comment line whose column 0 equals key and whose column keyT
        /// equals which1, or "NADA" when no line matches. For keyT 10 the wanted value is always
        /// "1", whatever which1 holds. The file is opened and read again on every call, several
        /// times per tick, and a missing file makes the FileStream constructor throw.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    bool found = false;
                    while ((line = sr.ReadLine()) != null && !found)
                    {
                        // Lines starting with # are skipped, and requiring more than keyT fields
                        // ensures vehData[keyT] exists.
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
                                colValue = vehData[keyT];
                            // Example: key "12345", keyT 1 and which1 "2" match a line starting
                            // "12345,2,", while a line starting "12345,3," for the same model is
                            // passed over.
                            if (vehData[0] == key && colValue == which1)
                            {
                                keyValue = line;
                                found = true;
                                sr.Close();
                                break;
                            }
                            else
                            {
                                // Keeps the result at "NADA" until a line matches, so an
                                // unsuccessful search returns "NADA".
                                keyValue = "NADA";
                                found = false;
                            }
                        }
                    }
                    sr.Close();
                }
            }
            return keyValue;
        }
    }
}
