/*
 * Drives a vehicle door from rows of the text file ./scripts/moveDoors.ini, looked up by the
 * current vehicle's model hash. ReadSettings rereads the file on every call and returns the first
 * matching comma-separated row, or "NADA" when no row matches. On each tick, the brake handler
 * sets itBreaks while a game key is held. The door tick then opens, tilts or closes the door by
 * vehicle speed. Key handlers open and close the door, toggle the speed mode through bOn, and show
 * debug text. The handlers share state through fields: bOn, itBreaks, brkHelp, keepRais, bOpen and
 * brakeSpeed.
 */
namespace Test
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using GTA;
    using GTA.Native;

    class ChopShopExample4 : Script
    {

        /// <summary>
        /// Holds the row most recently returned by ReadSettings; each handler overwrites it before
        /// reading it, so no value carries over between handlers.
        /// </summary>
        string vehLine;
        public int door;
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// The last angle the opening animation wrote; after the brake tilt is undone, the door
        /// goes back to this angle.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target opening angle as text, parsed on each loop test; it is set to "200" when column
        /// 13 is zero or below 0.0001.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Step per 20 ms frame for the brake tilt and the slow close; it is text and is parsed at
        /// each use. It stays "200" until the tick reads column 21 of a row.
        /// </summary>
        public string brakeSpeed = "200";

        /// <summary>
        /// Set when a key-opened door must close by itself (column 14 is "1"); it makes the close
        /// branch of GetKeypress run on the same key press.
        /// </summary>
        private bool bOpen = false;

        /// <summary>
        /// When true, the speed-driven tick runs; when false, the door keys work even if column 19
        /// is not "1".
        /// </summary>
        public bool bOn = true;
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// True while the door is tilted by the brake, so the next pass lowers it before restoring
        /// keepRais.
        /// </summary>
        public bool brkHelp = false;

        /// <summary>
        /// Door rows are chosen by this value in column 1, and that column is then parsed as the
        /// door index, so the index used is always 4.
        /// </summary>
        public int doorNumb = 4;

        public ChopShopExample4()
        {
            // Handlers run in the order they are subscribed. The door tick therefore reads
            // itBreaks as left by the previous tick's brake check.
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;
        }

        private void PressKeyBrake(object sender, EventArgs e)
        {
            // Runs every tick. It reads the row whose column 10 is "1", which is a different row
            // from the door row matched on doorNumb.
            if (Player.Character.isInVehicle())
            {
                Vehicle vehicle = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] iniLine = vehLine.Split(',');
                    // The two flags follow the held state of this game key, so they are true only
                    // while it stays held. The display is shown only when column 9 of the row is
                    // "1".
                    if (Game.isGameKeyPressed((GameKey)1091))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (iniLine[9] == "1")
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

        private void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle vehicle = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] iniLine = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (iniLine[9] == "1")
                        {
                            Game.DisplayText("Bremse: " + brakePressed);
                        }
                    }
                }
            }
        }

        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            string state;
            switch (e.Key)
            {
                case Keys.NumPad0:
                    {
                        // Toggling here happens before the vehicle check, so it also works on
                        // foot. Turning bOn off stops the speed tick and allows the door keys.
                        bOn = !bOn;
                        if (Player.Character.isInVehicle())
                        {
                            Vehicle vehicle = Player.Character.CurrentVehicle;
                            vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                            state = vehLine;
                            if (vehLine != "NADA")
                            {
                                string[] iniLine = vehLine.Split(',');
                                if (iniLine[9] == "1")
                                {
                                    state = bOn.ToString();
                                    Game.DisplayText("Speed: " + vehicle.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                                }
                            }
                        }
                        break;
                    }
                // Shows the current model hash when there is no row for it, or when debug column 9
                // is off; column 0 of a row must equal this text.
                case Keys.NumPad8:
                    {
                        if (Player.Character.isInVehicle())
                        {
                            Vehicle vehicle = Player.Character.CurrentVehicle;
                            vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                            state = vehLine;
                            if (vehLine != "NADA")
                            {
                                string[] iniLine = vehLine.Split(',');
                                if (iniLine[9] == "1")
                                {
                                    state = bOn.ToString();
                                    Game.DisplayText("Speed: " + vehicle.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                                }
                                else
                                {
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
        }

        private void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            // Only key-down events reach this handler. The row must have at least 20 fields, since
            // column 19 is indexed, and the numeric columns must parse, or the handler throws.
            if (Player.Character.isInVehicle())
            {
                Vehicle myCar = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(myCar.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    string[] iniLine = vehLine.Split(',');
                    // Column 6 turns key control on. Keys then work when the speed mode is off or
                    // when column 19 is "1".
                    if (iniLine[6] == "1")
                    {
                        if (!bOn | iniLine[19] == "1")
                        {
                            // & binds tighter than |, so this reads: key equals column 4, or
                            // (column 14 is "1" and key equals column 5). Key names are compared
                            // as Keys enum text, such as "NumPad5".
                            if (e.Key.ToString() == iniLine[4] | iniLine[14] == "1" & e.Key.ToString() == iniLine[5])
                            {
                                int doorID = Convert.ToInt32(iniLine[1]);
                                float openAngle = float.Parse(iniLine[11], CultureInfo.InvariantCulture);
                                if (iniLine[12] == "1")
                                {
                                    // Each frame the angle rises by column 11 until the door
                                    // reports fully open, with a cap of about 251 frames (about 5
                                    // s). For example, a step of 2.5 reaches 200 in 80 frames,
                                    // about 1.6 s.
                                    for (float i = 0; !myCar.Door((VehicleDoor)doorID).isFullyOpen; i++)
                                    {
                                        Wait(20);
                                        myCar.Door((VehicleDoor)doorID).Angle = openAngle;
                                        openAngle += float.Parse(iniLine[11], CultureInfo.InvariantCulture);
                                        if (myCar.Door((VehicleDoor)doorID).isFullyOpen) { myCar.Door((VehicleDoor)doorID).Open(); if (iniLine[14] == "1") { bOpen = true; } break; }
                                        else
                                        {
                                            if (i >= 250) { myCar.Door((VehicleDoor)doorID).Open(); if (iniLine[14] == "1") { bOpen = true; } break; }
                                        }
                                    }
                                }
                                else
                                {
                                    myCar.Door((VehicleDoor)doorID).Open();
                                    if (iniLine[14] == "1") { bOpen = true; }
                                }
                            }
                            // The close key, or a door just opened with auto-close, leads here. So
                            // with column 14 set, one press of the close key opens the door,
                            // waits, then closes it.
                            if (e.Key.ToString() == iniLine[5] | bOpen)
                            {
                                door = Convert.ToInt32(iniLine[1]);
                                float closeSpeed = float.Parse(iniLine[2], CultureInfo.InvariantCulture);
                                // Column 2 is the top speed for a key close; the check is skipped
                                // when auto-close is on.
                                if (myCar.Speed <= closeSpeed | iniLine[14] == "1")
                                {
                                    if (iniLine[14] == "1")
                                    {
                                        // Column 15 is a whole number of seconds; for example "3"
                                        // waits 3000 ms before closing.
                                        int delay = (int.Parse(iniLine[15]) * 1000);
                                        Wait(delay);
                                    }
                                    if (iniLine[12] == "1")
                                    {
                                        float keepHandelWinkl = myCar.Door((VehicleDoor)door).Angle;
                                        // Lowers the angle by column 11 each frame for at most 151
                                        // frames. Once the angle drops to one step or less,
                                        // Close() finishes the move.
                                        for (float i = 0; i <= 150; i++)
                                        {
                                            Wait(20);
                                            myCar.Door((VehicleDoor)door).Angle = keepHandelWinkl;
                                            keepHandelWinkl -= float.Parse(iniLine[11], CultureInfo.InvariantCulture);
                                            if (myCar.Door((VehicleDoor)door).Angle <= float.Parse(iniLine[11], CultureInfo.InvariantCulture)) { myCar.Door((VehicleDoor)door).Close(); if (iniLine[14] == "1") { bOpen = false; } break; }
                                        }
                                    }
                                    else
                                    {
                                        myCar.Door((VehicleDoor)door).Close();
                                        if (iniLine[14] == "1") { bOpen = false; }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            // The door moves inside the event through Wait calls, so one call can span many
            // frames. Rows need at least 22 fields here, since column 21 is read.
            if (bOn)
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle myCar = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(myCar.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                    if (vehLine != "NADA")
                    {
                        string[] iniLine = vehLine.Split(',');
                        int door = Convert.ToInt32(iniLine[1]);
                        // Column 2 is the speed at which the door opens; column 3 is the speed at
                        // or below which it closes.
                        float openSpeed = float.Parse(iniLine[2], CultureInfo.InvariantCulture);
                        float speedClose = float.Parse(iniLine[3], CultureInfo.InvariantCulture);
                        if (iniLine[7] == "1")
                        {
                            // Column 7 turns on speed-driven opening. If openSpeed is at or below
                            // speedClose, both the open and the close blocks can run in one pass.
                            if (myCar.Speed >= openSpeed)
                            {
                                // A zero column means "use 200", both for the target angle and for
                                // the brake step.
                                if (float.Parse(iniLine[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = "200";
                                }
                                else
                                {
                                    oeffnWinkl = iniLine[13];
                                }
                                if (float.Parse(iniLine[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = "200";
                                }
                                else
                                {
                                    brakeSpeed = iniLine[21];
                                }
                                float keepHandelWinkl = myCar.Door((VehicleDoor)door).Angle;
                                if (iniLine[12] == "1")
                                {
                                    // The loop test is made before the first step. Once the door
                                    // is at or above the target, later ticks skip the loop and
                                    // only the brake logic runs.
                                    for (float i = 0; myCar.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++)
                                    {
                                        Wait(20);
                                        // keepRais keeps the angle written on this frame, not the
                                        // next one, so it lags one step behind keepHandelWinkl.
                                        keepRais = keepHandelWinkl;
                                        myCar.Door((VehicleDoor)door).Angle = keepHandelWinkl;
                                        keepHandelWinkl += float.Parse(iniLine[11], CultureInfo.InvariantCulture);
                                        if (myCar.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) { break; }
                                        else
                                        {
                                            if (i >= 250) { myCar.Door((VehicleDoor)door).Open(); break; }
                                        }
                                    }
                                    brkHelp = false;
                                    // Column 8 turns on the brake tilt. It needs itBreaks from the
                                    // brake check as well.
                                    if (itBreaks && iniLine[8] == "1")
                                    {
                                        float brakeAngle = myCar.Door((VehicleDoor)door).Angle;
                                        // Raises the door by brakeSpeed per frame. The loop stops
                                        // when the door is fully open, at 359 degrees, or after
                                        // 351 frames, which forces Open().
                                        for (float i = 0; myCar.Door((VehicleDoor)door).Angle <= 250f; i++)
                                        {
                                            Wait(20);
                                            myCar.Door((VehicleDoor)door).Angle = brakeAngle;
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (myCar.Door((VehicleDoor)door).isFullyOpen) { break; }
                                            else
                                            {
                                                if (myCar.Door((VehicleDoor)door).Angle >= 359f) { break; }
                                                else
                                                {
                                                    if (i >= 350) { myCar.Door((VehicleDoor)door).Open(); break; }
                                                }
                                            }
                                        }
                                        float brakeForce = float.Parse(iniLine[20], CultureInfo.InvariantCulture);
                                        // The force runs along the vehicle's own Y axis, with the
                                        // signed magnitude taken from column 20.
                                        var force = new Vector3(0, brakeForce, 0);
                                        myCar.ApplyForceRelative(force);
                                        brkHelp = true;
                                        keepHandelWinkl = 0;
                                    }
                                    else
                                    {
                                        // Once the brake is released, the tilt is lowered by
                                        // brakeSpeed to zero, and the door then goes back to the
                                        // keepRais angle.
                                        if (brkHelp)
                                        {
                                            float doorAngle = myCar.Door((VehicleDoor)door).Angle;
                                            for (float i = 0; myCar.Door((VehicleDoor)door).Angle > 0f; i++)
                                            {
                                                Wait(20);
                                                myCar.Door((VehicleDoor)door).Angle = doorAngle;
                                                doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!myCar.Door((VehicleDoor)door).isOpen) { break; }
                                                else
                                                {
                                                    if (i >= 350) { myCar.Door((VehicleDoor)door).Close(); break; }
                                                }
                                            }
                                            brkHelp = false;
                                        }
                                        myCar.Door((VehicleDoor)door).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    myCar.Door((VehicleDoor)door).Open();
                                }
                            }
                            else
                            {
                                // Below the opening speed, a door still tilted by the brake is
                                // only lowered; it is not restored to keepRais.
                                if (iniLine[8] == "1")
                                {
                                    if (brkHelp)
                                    {
                                        float doorAngle = myCar.Door((VehicleDoor)door).Angle;
                                        for (float i = 0; myCar.Door((VehicleDoor)door).Angle > 0f; i++)
                                        {
                                            Wait(20);
                                            myCar.Door((VehicleDoor)door).Angle = doorAngle;
                                            doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (!myCar.Door((VehicleDoor)door).isOpen) { break; }
                                            else
                                            {
                                                if (i >= 350) { myCar.Door((VehicleDoor)door).Close(); break; }
                                            }
                                        }
                                        brkHelp = false;
                                    }
                                }
                            }
                            // The close step is column 11 per frame for at most 151 frames. For
                            // example, from 200 with a step of 2.5, it takes 79 frames to reach
                            // 2.5. Then the inner loop drops the rest by brakeSpeed.
                            if (myCar.Speed <= speedClose)
                            {
                                if (iniLine[12] == "1")
                                {
                                    float closeAngle = myCar.Door((VehicleDoor)door).Angle;
                                    for (float i = 0; i <= 150; i++)
                                    {
                                        Wait(20);
                                        myCar.Door((VehicleDoor)door).Angle = closeAngle;
                                        closeAngle -= float.Parse(iniLine[11], CultureInfo.InvariantCulture);
                                        if (myCar.Door((VehicleDoor)door).Angle <= float.Parse(iniLine[11], CultureInfo.InvariantCulture))
                                        {
                                            float doorAngle = myCar.Door((VehicleDoor)door).Angle;
                                            for (float j = 0; myCar.Door((VehicleDoor)door).Angle > 0f; j++)
                                            {
                                                Wait(20);
                                                myCar.Door((VehicleDoor)door).Angle = doorAngle;
                                                doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!myCar.Door((VehicleDoor)door).isOpen) { break; }
                                                else
                                                {
                                                    if (j >= 350) { myCar.Door((VehicleDoor)door).Close(); break; }
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without animation, the door still goes down in brakeSpeed
                                    // steps until the game reports it closed, with a cap of 351
                                    // frames.
                                    float doorAngle = myCar.Door((VehicleDoor)door).Angle;
                                    for (float i = 0; myCar.Door((VehicleDoor)door).Angle > 0f; i++)
                                    {
                                        Wait(20);
                                        myCar.Door((VehicleDoor)door).Angle = doorAngle;
                                        doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (!myCar.Door((VehicleDoor)door).isOpen) { break; }
                                        else
                                        {
                                            if (i >= 350) { myCar.Door((VehicleDoor)door).Close(); break; }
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
        /// Opens the file on every call, so a missing file throws here. The first line that matches
        /// wins, and later duplicates are ignored.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            using (var fileStream = new System.IO.FileStream(iniFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (var streamReader = new System.IO.StreamReader(fileStream))
            {
                bool found = false;
                string[] vehData;
                string colValue;
                // The single & still evaluates ReadLine after a match, but the break inside the
                // loop ends it first.
                while ((line = streamReader.ReadLine()) != null & !found)
                {
                    // A comment line, or a row with keyT or fewer fields, is skipped. This
                    // guarantees that vehData[keyT] exists.
                    if (line.StartsWith("#") || line.Split(',').Length <= keyT) { continue; }
                    vehData = line.Split(',');
                    // keyT 10 always compares column 10 with "1", whatever which1 was passed. For
                    // example, "123,4,..." matches key "123" with keyT 1 and which1 "4".
                    if (keyT == 10)
                    {
                        colValue = vehData[10];
                        which1 = "1";
                    }
                    else
                    {
                        colValue = vehData[keyT];
                    }
                    if (vehData[0] == key & colValue == which1)
                    {
                        keyValue = line;
                        found = true;
                        streamReader.Close();
                        break;
                    }
                    else
                    {
                        keyValue = "NADA";
                        found = false;
                    }
                }
                streamReader.Close();
                // Returns the whole raw line, or "NADA" when the file has no matching row.
                return keyValue;
            }
        }

    }
}
