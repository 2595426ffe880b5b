/*
 * Drives one door of the player's current vehicle from rows in ./scripts/moveDoors.ini. The door
 * moves either automatically by speed or on configured keys. Each handler looks up the row for the
 * vehicle's model hash through ReadSettings, which rereads the file on every call and returns the
 * matching comma-separated line or "NADA". The handler then splits that line and reads numbered
 * columns. NumPad0 flips bOn to pick the mode: while true the tick handler opens and closes the
 * door by speed, and while false GetKeypress moves it on key presses. A second tick handler copies
 * the game's brake state into itBreaks, which the speed mode uses to swing the door fully open
 * while braking.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using GTA;

namespace Test
{
    class ChopShopExample6 : GTA.Script
    {
        /// <summary>
        /// Last row returned by ReadSettings; each handler assigns it before reading it.
        /// </summary>
        string vehLine;
        /// <summary>
        /// Set after a key-driven open when column 14 is "1", and cleared when the stepped or
        /// direct close finishes. While set, GetKeypress runs its closing step even without the
        /// close key.
        /// </summary>
        bool bOpen = false;
        public int door;
        /// <summary>
        /// Written every tick by PressKeyBrake and read by the speed mode. PressKeyBrake is added
        /// to Tick after ChopShopExample_Tick, so the speed mode sees the value from the previous
        /// tick.
        /// </summary>
        public bool itBreaks;
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// True selects the speed mode in ChopShopExample_Tick, false the key mode in GetKeypress;
        /// NumPad0 toggles it.
        /// </summary>
        public bool bOn = true;
        public bool brakePressed;
        public bool brkHelp;
        /// <summary>
        /// Value that column 1 of a row must hold for the door lookups, so only rows for door index
        /// 6 are used.
        /// </summary>
        public int doorNumb = 6;
        /// <summary>
        /// Last angle written by the stepped opening loop. The tick handler writes it back to hold
        /// the door there, and it keeps its old value on ticks where that loop does not run.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target opening angle as text, taken from column 13 or set to "200".
        /// </summary>
        public string oeffnWinkl;

        public ChopShopExample6()
        {
            this.Tick += new System.EventHandler(ChopShopExample_Tick);
            this.Tick += new System.EventHandler(this.PressKeyBrake);
            this.KeyDown += new GTA.KeyEventHandler(this.ChopShopExample_KeyDown);
            this.KeyDown += new GTA.KeyEventHandler(this.GetKeypress);
        }

        void PressKeyBrake(object sender, System.EventArgs e)
        {
            // Only vehicles with a row whose column 10 is "1" take part. For them the brake game
            // key is sampled every tick and both flags follow it, with column 9 "1" turning on the
            // debug text.
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    var parts = vehLine.Split(',');
                    if (Game.isGameKeyPressed(GameKey.Brake))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (parts[9] == "1") { Game.DisplayText("Bremse: " + brakePressed); }
                    }
                    else
                    {
                        itBreaks = false;
                        brakePressed = false;
                    }
                }
            }
        }

        void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    var parts = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (parts[9] == "1") { Game.DisplayText("Bremse: " + brakePressed); }
                    }
                }
            }
        }

        void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // NumPad0 toggles the mode even on foot. In a vehicle with a row whose column 9 is
            // "1", it prints speed, the new state and the row with spaces after commas.
            switch (e.Key)
            {
                case Keys.NumPad0:
                    bOn = !bOn;
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle veh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        string state = vehLine;
                        if (vehLine != "NADA")
                        {
                            var parts = vehLine.Split(',');
                            if (parts[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;
                // NumPad8 prints the same debug line, or just the model hash when the vehicle has
                // no row or column 9 is not "1". That hash is the value column 0 of a row must
                // match.
                case Keys.NumPad8:
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle veh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        string state = vehLine;
                        if (vehLine != "NADA")
                        {
                            var parts = vehLine.Split(',');
                            if (parts[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString());
                            }
                        }
                        else { Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString()); }
                    }
                    break;
            }
        }

        /// <summary>
        /// Key mode: opens and closes door doorNumb on key presses, using the row found through
        /// ReadSettings.
        /// </summary>
        void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            if (!bOn && Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    // This path reads up to column 15, so the row needs at least 16 fields; the
                    // lookup itself only requires two.
                    var parts = vehLine.Split(',');
                    // Column 6 enables keys for this row. Column 4 names the open key and column 5
                    // the close key, compared with the Keys enum name such as "NumPad5".
                    if (parts[6] == "1")
                    {
                        // & binds tighter than |, so this reads: the open key, or the close key
                        // when auto-close (column 14 "1") is on. Both operands are always
                        // evaluated.
                        if (e.Key.ToString() == parts[4] | parts[14] == "1" & e.Key.ToString() == parts[5])
                        {
                            int openDoor = Convert.ToInt32(parts[1]);
                            // Stepped opening starts at one column-11 step, not at the door's
                            // current angle, and adds one step every 20 ms.
                            float openAngle = float.Parse(parts[11], CultureInfo.InvariantCulture);
                            if (parts[12] == "1")
                            {
                                float failure = 0;
                                // Ends when the door reports fully open or after 251 passes
                                // (failure 0 to 250), about five seconds of waits; both exits
                                // finish with Open().
                                while (!veh.Door((VehicleDoor)openDoor).isFullyOpen)
                                {
                                    Wait(20);
                                    veh.Door((VehicleDoor)openDoor).Angle = openAngle;
                                    openAngle += float.Parse(parts[11], CultureInfo.InvariantCulture);
                                    if (veh.Door((VehicleDoor)openDoor).isFullyOpen)
                                    {
                                        veh.Door((VehicleDoor)openDoor).Open();
                                        if (parts[14] == "1") { bOpen = true; }
                                        break;
                                    }
                                    if (failure >= 250)
                                    {
                                        veh.Door((VehicleDoor)openDoor).Open();
                                        if (parts[14] == "1") { bOpen = true; }
                                        break;
                                    }
                                    failure += 1;
                                }
                            }
                            else
                            {
                                veh.Door((VehicleDoor)openDoor).Open();
                                if (parts[14] == "1") { bOpen = true; }
                            }
                        }
                        // Runs after the opening step in the same call. In auto-close mode any
                        // accepted key opens the door, sets bOpen and so closes it again after the
                        // delay. Without that mode only the close key gets here, and the door
                        // closes only at or below the column 2 speed.
                        if (e.Key.ToString() == parts[5] | bOpen)
                        {
                            door = Convert.ToInt32(parts[1]);
                            float cDownSpd = float.Parse(parts[2], CultureInfo.InvariantCulture);
                            if (veh.Speed <= cDownSpd | parts[14] == "1")
                            {
                                if (parts[14] == "1")
                                {
                                    // Column 15 is whole seconds: "3" gives Wait(3000), and a
                                    // non-integer value makes int.Parse throw.
                                    int delay = int.Parse(parts[15]) * 1000;
                                    Wait(delay);
                                }
                                if (parts[12] == "1")
                                {
                                    // Steps down from the current angle by one column-11 step per
                                    // 20 ms and calls Close once the angle is at or below one
                                    // step. For example, 45 with step 5 writes 45, 40, ..., 5 and
                                    // closes on the ninth pass. Only 151 passes are allowed, so a
                                    // start more than about 151 steps up ends without Close.
                                    float closeAngle = veh.Door((VehicleDoor)door).Angle;
                                    for (float rSub = 0; rSub <= 150; rSub++)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor)door).Angle = closeAngle;
                                        closeAngle -= float.Parse(parts[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)door).Angle <= float.Parse(parts[11], CultureInfo.InvariantCulture))
                                        {
                                            veh.Door((VehicleDoor)door).Close();
                                            if (parts[14] == "1") { bOpen = false; }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    veh.Door((VehicleDoor)door).Close();
                                    if (parts[14] == "1") { bOpen = false; }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Speed mode: when column 7 is "1", opens the door at or above the column 2 speed and
        /// closes it at or below the column 3 speed. If those ranges overlap, both parts run in the
        /// same tick.
        /// </summary>
        void ChopShopExample_Tick(object sender, System.EventArgs e)
        {
            if (bOn && Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    // This path reads up to column 13, so the row needs at least 14 fields.
                    var parts = vehLine.Split(',');
                    door = Convert.ToInt32(parts[1]);
                    float openSpd = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    float closeSpd = float.Parse(parts[3], CultureInfo.InvariantCulture);
                    if (parts[7] == "1")
                    {
                        if (veh.Speed >= openSpd)
                        {
                            // A target of zero or less means "200": column 13 "0" gives 200, "45"
                            // gives 45.
                            if (float.Parse(parts[13], CultureInfo.InvariantCulture) <= 0.0001){
                                oeffnWinkl = 200.ToString();
                            }
                            else{
                                oeffnWinkl = parts[13];
                            }
                            float angle = veh.Door((VehicleDoor)door).Angle;
                            if (parts[12] == "1")
                            {
                                float failsave = 0;
                                // The door's angle is tested before each step, so a door already
                                // past the target skips the loop. For example, angle 0, step 5,
                                // target 45 writes 0, 5, ..., 45 and stops once the door reads 45,
                                // leaving keepRais at 45.
                                while (veh.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                {
                                    Wait(20);
                                    keepRais = angle;
                                    veh.Door((VehicleDoor)door).Angle = angle;
                                    angle += float.Parse(parts[11], CultureInfo.InvariantCulture);
                                    if (veh.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                    {
                                        break;
                                    }
                                    // After 251 passes the door is forced fully open instead.
                                    if (failsave >= 250)
                                    {
                                        veh.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                    failsave += 1;
                                }
                                brkHelp = false;
                                // While braking with column 8 "1", the door swings fully open.
                                // Otherwise it is set back to keepRais, so once braking stops it
                                // returns to the last stepped angle.
                                if (itBreaks && parts[8] == "1")
                                {
                                    veh.Door((VehicleDoor)door).Open();
                                    brkHelp = true;
                                    angle = 0;
                                }
                                else
                                {
                                    if (brkHelp)
                                    {
                                        veh.Door((VehicleDoor)door).Close();
                                        brkHelp = false;
                                    }
                                    veh.Door((VehicleDoor)door).Angle = keepRais;
                                }
                            }
                            else
                            {
                                // Without stepping, Open() is called on every tick the speed is at
                                // or above the threshold.
                                veh.Door((VehicleDoor)door).Open();
                            }
                        }
                        if (veh.Speed <= closeSpd)
                        {
                            if (parts[12] == "1")
                            {
                                // Same stepped close as in GetKeypress: one step down per 20 ms,
                                // Close once at or below one step, at most 151 passes.
                                float closeAngle = veh.Door((VehicleDoor)door).Angle;
                                for (float counter = 0; counter <= 150; counter++)
                                {
                                    Wait(20);
                                    veh.Door((VehicleDoor)door).Angle = closeAngle;
                                    closeAngle -= float.Parse(parts[11], CultureInfo.InvariantCulture);
                                    if (veh.Door((VehicleDoor)door).Angle <= float.Parse(parts[11], CultureInfo.InvariantCulture))
                                    {
                                        veh.Door((VehicleDoor)door).Close();
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                veh.Door((VehicleDoor)door).Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the file from the top on every call and returns the first whole line whose column
        /// 0 equals key and whose column keyT equals which1, else "NADA". With keyT 10 the expected
        /// value is fixed to "1" and which1 is ignored. For example, key "123", keyT 1, which1 "6"
        /// matches "123,6,..." but not "123,4,...". If the file cannot be opened, the FileStream
        /// constructor throws.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            using (StreamReader sr = new StreamReader(new FileStream(iniFilePath, FileMode.Open, FileAccess.Read)))
            {
                bool found = false;
                while ((line = sr.ReadLine()) != null && !found)
                {
                    // Skipping lines with no more than keyT fields keeps vehData[keyT] in range;
                    // "#" lines are comments.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        string[] vehData;
                        string colValue;
                        string verification;
                        vehData = line.Split(',');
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
                        // Comparisons are exact and untrimmed, so a space after a comma keeps a
                        // field from matching.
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
                        }
                    }
                }
                sr.Close();
            }
            return keyValue;
        }
    }
}
