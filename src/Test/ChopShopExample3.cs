/*
 * Opens and closes one door of the player's current vehicle according to comma-separated rows in
 * ./scripts/moveDoors.ini, keyed by the vehicle's model hash. Two tick handlers run side by side.
 * One samples the MoveBackward game key into itBreaks. The other, while bOn is set, raises the
 * door step by step once speed reaches an open threshold, pushes it further and applies a force
 * while braking, and lowers it below a close threshold. Two key handlers toggle bOn, show debug
 * text, and open or close the door by configured keys. Every handler re-reads the file through
 * ReadSettings, which returns the first matching line or "NADA".
 */
using System;
using System.Globalization;
using GTA;
using GTA.Native;
using System.IO;
using System.Windows.Forms;

namespace Test
{
    class ChopShopExample3 : Script
    {
        /// <summary>
        /// Result slot of ReadSettings: the matched line, or "NADA" when no line matched.
        /// </summary>
        public string keyValue;
        /// <summary>
        /// ReadSettings resets this to "no"; the NumPad handlers then reuse it to hold the text
        /// shown as "State".
        /// </summary>
        public string lineValue;
        /// <summary>
        /// Holds the line currently being read by the loop in ReadSettings.
        /// </summary>
        public string line;
        /// <summary>
        /// Last row fetched from the ini; each handler overwrites it before use, so no value
        /// carries between handlers.
        /// </summary>
        private string vehLine;


        /// <summary>
        /// Door index taken from column 1 for the manual close animation.
        /// </summary>
        public int door;
        /// <summary>
        /// Last angle written by the speed-raise loop in the tick, reapplied when no brake push
        /// happens.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target raise angle as text: column 13, or "200" when column 13 parses to at most 0.0001.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Per-step angle change, as text, for the brake push and the step-wise lowering: column
        /// 21, or "200" when that column is at most 0.0001.
        /// </summary>
        public string brakeSpeed = "200";
        /// <summary>
        /// Set by a manual open on a row whose column 14 is "1". This lets the close part of
        /// GetKeypress run without the close key, after the column 15 delay.
        /// </summary>
        bool bOpen = false;
        /// <summary>
        /// Enables the speed-driven tick. NumPad0 toggles it, and manual keys only act while it is
        /// false unless column 19 is "1".
        /// </summary>
        public bool bOn = true;
        /// <summary>
        /// Rewritten on every tick by PressKeyBrake while the vehicle has a row; the speed tick
        /// reads it to decide on a brake push.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// True after a brake push in an earlier tick, so that a later tick below the open speed
        /// lowers the door back step by step.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Value that column 1 must hold for GetKeypress and the speed tick to pick a row; with 3,
        /// only rows for door index 3 match.
        /// </summary>
        public int doorNumb = 3;

        /// <summary>
        /// Registers two tick handlers and two key handlers; the brake-sampling tick feeds itBreaks
        /// to the speed tick.
        /// </summary>
        public ChopShopExample3()
        {
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;
        }

        /// <summary>
        /// Samples the MoveBackward game key each tick and stores the result in itBreaks and
        /// brakePressed, only when the vehicle has a row with column 10 set to "1".
        /// </summary>
        private void PressKeyBrake (object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle()) // Fahrzeug
            {
                Vehicle thisveh = Player.Character.CurrentVehicle;
                // Passing 10 as the column makes ReadSettings require "1" in column 10, whatever
                // the third argument is.
                vehLine = ReadSettings(thisveh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA") // Wenn es Fahrzeug gibt und es in der .ini steht
                {
                    var setArray = vehLine.Split(',');
                    if (Game.isGameKeyPressed(GameKey.MoveBackward)) // Wenn Taste gedrückt wird
                    {
                        itBreaks = true;
                        brakePressed = true;
                        // Column 9 acts as a debug-display switch for this row.
                        if (setArray[9] == "1") // Wenn break=1
                        {
                            Game.DisplayText("Bremse: " + brakePressed); // Keydown, Wenn Taste gedrückt wird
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
            if (Player.Character.isInVehicle()) // Fahrzeug
            {
                Vehicle thisveh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(thisveh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA") // Wenn es Fahrzeug gibt und es in der .ini steht
                {
                    var setArray = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == "Down") // Wenn Taste losgelassen wird (KeyUp)
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (setArray[9] == "1") // Wenn break=1
                        {
                            Game.DisplayText("Bremse: " + brakePressed); // Keydown, Wenn Taste gedrückt wird
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------
        void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Keys.NumPad0: // Wenn Taste gedrückt wird

                    // Toggles even when the player is on foot; the vehicle check below only
                    // governs the debug text.
                    bOn = !bOn;

                    if (Player.Character.isInVehicle()) // Fahrzeug
                    {
                        Vehicle thisveh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(thisveh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        lineValue = vehLine;

                        if (vehLine != "NADA") // Wenn es Fahrzeug gibt und es in der .ini steht
                        {
                            var setArray = vehLine.Split(',');

                            if (setArray[9] == "1") // Wenn script=1
                            {
                                lineValue = bOn.ToString();
                                // Shows speed, the new bOn state, and the row with spaces after
                                // the commas.
                                Game.DisplayText("Speed: " + thisveh.Speed + " State: " + lineValue + " | INI Line: " + vehLine.Replace(",", ", ")); // Keydown, Wenn Taste gedrückt wird
                            }
                        }
                    }
                    break;

                // NumPad8 shows the same line without toggling. When the vehicle has no row, or
                // column 9 is not "1", it shows the model hash, the value column 0 must hold.
                case Keys.NumPad8: // Wenn Taste gedrückt wird

                    if (Player.Character.isInVehicle())  // Fahrzeug
                    {
                        Vehicle thisveh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(thisveh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        lineValue = vehLine;

                        if (vehLine != "NADA") // Wenn es Fahrzeug gibt und es in der .ini steht
                        {
                            var setArray = vehLine.Split(',');

                            if (setArray[9] == "1") // Wenn script=1
                            {
                                lineValue = bOn.ToString();
                                Game.DisplayText("Speed: " + thisveh.Speed + " State: " + lineValue + " | INI Line: " + vehLine.Replace(",", ", ") + " | "); // Keydown, Wenn Taste gedrückt wird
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

        /// <summary>
        /// Runs on every key press and opens or closes the configured door when that key matches
        /// the row. Steps use Wait(20), so the animation runs inside this handler.
        /// </summary>
        void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle()) // Fahrzeug
            {
                Vehicle thisveh = Player.Character.CurrentVehicle;
                // Picks the vehicle's row whose column 1 equals doorNumb, the same row the speed
                // tick uses.
                vehLine = ReadSettings(thisveh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA") // Wenn es Fahrzeug gibt und es in der .ini steht
                {
                    var setArray = vehLine.Split(',');
                    // Column 6 switches manual key control on for this row.
                    if (setArray[6] == "1")
                    {
                        // Manual control works when speed mode is off, or when column 19 permits
                        // it alongside speed mode.
                        if (!bOn | setArray[19] == "1")
                        {

                            // & binds tighter than |, so this reads: key equals column 4, or
                            // (column 14 is "1" and key equals column 5). For example, with column
                            // 4 "E" a press of E opens the door.
                            if (e.Key.ToString() == setArray[4] | setArray[14] == "1" & e.Key.ToString() == setArray[5]) // Wenn Taste gedrückt wird
                            {
                                int thisDoor = System.Convert.ToInt32(setArray[1]);
                                // Column 11 is both the first angle and the per-step increment,
                                // parsed with a dot as the decimal separator whatever the locale.
                                float openTo = float.Parse(setArray[11], CultureInfo.InvariantCulture);
                                if (setArray[12] == "1")
                                {
                                    // Raises the angle by column 11 every 20 ms until the game
                                    // reports the door fully open, or 251 steps pass. With column
                                    // 11 "2", the angles set are 2, 4, 6 and so on.
                                    for (var i = 0f; !thisveh.Door((VehicleDoor)thisDoor).isFullyOpen; i++)
                                    {
                                        Wait(20);
                                        thisveh.Door((VehicleDoor)thisDoor).Angle = openTo;
                                        openTo += float.Parse(setArray[11], CultureInfo.InvariantCulture);
                                        // On either exit Open() is called so the door ends in the
                                        // game's open state; bOpen is set only for auto-close
                                        // rows.
                                        if (thisveh.Door((VehicleDoor)thisDoor).isFullyOpen)
                                        {
                                            thisveh.Door((VehicleDoor)thisDoor).Open();
                                            if (setArray[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        else if (i >= 250)
                                        {
                                            thisveh.Door((VehicleDoor)thisDoor).Open();
                                            if (setArray[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    thisveh.Door((VehicleDoor)thisDoor).Open();
                                    if (setArray[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }
                            }

                            // Runs for the close key, or right after an auto-close row was opened
                            // by the same press.
                            if (e.Key.ToString() == setArray[5] | bOpen)
                            {
                                door = Convert.ToInt32(setArray[1]);
                                // The close limit here comes from column 2, whereas the speed tick
                                // reads column 2 as its open speed.
                                float closeSpeed = float.Parse(setArray[2], CultureInfo.InvariantCulture);
                                // Auto-close rows (column 14 "1") skip the speed check.
                                if (thisveh.Speed <= closeSpeed | setArray[14] == "1")
                                {
                                    if (setArray[14] == "1")
                                    {
                                        // Column 15 is seconds; for example "3" becomes Wait(3000)
                                        // before closing.
                                        int delay = int.Parse(setArray[15]) * 1000;
                                        Wait(delay);
                                    }

                                    if (setArray[12] == "1")
                                    {
                                        // Starts from the door's present angle, so a partly open
                                        // door closes from where it is.
                                        float initAngl = thisveh.Door((VehicleDoor)door).Angle;

                                        // Steps down by column 11 for at most 151 steps and calls
                                        // Close() once the angle falls to one step or less.
                                        for (var i = 0f; i <= 150; i++)
                                        {
                                            Wait(20);
                                            thisveh.Door((VehicleDoor)door).Angle = initAngl;
                                            initAngl -= float.Parse(setArray[11], CultureInfo.InvariantCulture);
                                            if (thisveh.Door((VehicleDoor)door).Angle <= float.Parse(setArray[11], CultureInfo.InvariantCulture))
                                            {
                                                thisveh.Door((VehicleDoor)door).Close();
                                                if (setArray[14] == "1")
                                                {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        thisveh.Door((VehicleDoor)door).Close();
                                        if (setArray[14] == "1")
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
        /// Speed-driven door control, active while bOn is set. It opens the door at speed, pushes
        /// it further and applies a force while the brake is held, and lowers it again below the
        /// close speed.
        /// </summary>
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            if (bOn)
            {
                //-------------------------------------------------------------------- Fahrzeug bei Speed öffnen/ schließen
                if (Player.Character.isInVehicle()) // Fahrzeug
                {
                    //-------------------------------------------------------------------- Tür 1

                    Vehicle thisveh = Player.Character.CurrentVehicle;
                        // Same lookup as GetKeypress: the vehicle's row whose column 1 matches
                        // doorNumb.
                        vehLine = ReadSettings(thisveh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                        if (vehLine != "NADA") // Wenn es Fahrzeug gibt und es in der .ini steht
                        {
                            var setArray = vehLine.Split(',');
                        int thisDoor = System.Convert.ToInt32(setArray[1]);
                        float openSpeed = float.Parse(setArray[2], CultureInfo.InvariantCulture);
                        // Open and close thresholds are compared with Vehicle.Speed; both branches
                        // below are checked in the same tick.
                        float closeSpeed = float.Parse(setArray[3], CultureInfo.InvariantCulture);

                        // Column 7 turns speed-driven opening on; when it is off, only the close
                        // branch below can act.
                        if (setArray[7] == "1")
                        {
                            if (thisveh.Speed >= openSpeed)
                            {
                                // A zero or negative column 13 falls back to a 200 target angle,
                                // and column 21 likewise falls back to a 200 step.
                                if (float.Parse(setArray[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = 200.ToString();
                                }
                                else
                                {
                                    oeffnWinkl = setArray[13];
                                }
                                if (float.Parse(setArray[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = 200.ToString();
                                }
                                else
                                {
                                    brakeSpeed = setArray[21];
                                }
                                //---------------------------------------------------------------------------------------- Tür bei Speed oeffnen
                                float initAngl = thisveh.Door((VehicleDoor)thisDoor).Angle;

                                // Column 12 selects step-wise animation; otherwise the door is
                                // opened at once.
                                if (setArray[12] == "1")
                                {
                                    // Raises from the present angle by column 11 per 20 ms step
                                    // until it reaches oeffnWinkl, or calls Open() after 251
                                    // steps. For example, from 0 with step 5 and target 60, it
                                    // stops after the step that sets 60.
                                    for (var i = 0; thisveh.Door((VehicleDoor)thisDoor).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++)
                                    {
                                        Wait(20);
                                        // Records the angle about to be set, so the last raised
                                        // angle can be restored below.
                                        keepRais = initAngl;
                                        thisveh.Door((VehicleDoor)thisDoor).Angle = initAngl;
                                        initAngl += float.Parse(setArray[11], CultureInfo.InvariantCulture);
                                        if (thisveh.Door((VehicleDoor)thisDoor).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                        {
                                            break;
                                        }
                                        else if (i >= 250)
                                        {
                                            thisveh.Door((VehicleDoor)thisDoor).Open();
                                            break;
                                        }
                                    }

                                    brkHelp = false;

                                    // Brake push: while MoveBackward was held (sampled by
                                    // PressKeyBrake) and column 8 is "1".
                                    if (itBreaks && setArray[8] == "1")
                                    {
                                        float brakeAngle = thisveh.Door((VehicleDoor)thisDoor).Angle;
                                        // Raises further by brakeSpeed per step. It stops when
                                        // fully open, when the angle reaches 359, when it passes
                                        // 250 (the loop test), or after 351 steps with Open().
                                        for (var i = 0f; thisveh.Door((VehicleDoor)thisDoor).Angle <= 250; i++)
                                        {
                                            Wait(20);
                                            thisveh.Door((VehicleDoor)thisDoor).Angle = brakeAngle;
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (thisveh.Door((VehicleDoor)thisDoor).isFullyOpen)
                                            {
                                                break;
                                            }
                                            if (thisveh.Door((VehicleDoor)thisDoor).Angle >= 359)
                                            {
                                                break;
                                            }
                                            if (i >= 350)
                                            {
                                                thisveh.Door((VehicleDoor)thisDoor).Open();
                                                break;
                                            }
                                        }

                                        float brakeForce = float.Parse(setArray[20], CultureInfo.InvariantCulture);
                                        var force = new Vector3(0, brakeForce, 0);
                                        // Pushes along the vehicle's own Y axis with column 20 as
                                        // the magnitude; brkHelp then marks that the door must be
                                        // lowered later.
                                        thisveh.ApplyForceRelative(force);
                                        brkHelp = true;
                                    }
                                    else
                                    {
                                        if (brkHelp)
                                        {
                                            float initAnglmod = thisveh.Door((VehicleDoor)thisDoor).Angle;
                                            for (var i = 0f; thisveh.Door((VehicleDoor)thisDoor).Angle > 0; i++)
                                            {
                                                Wait(20);
                                                thisveh.Door((VehicleDoor)thisDoor).Angle = initAnglmod;
                                                initAnglmod -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!thisveh.Door((VehicleDoor)thisDoor).isOpen)
                                                {
                                                    break;
                                                }
                                                else if (i >= 350)
                                                {
                                                    thisveh.Door((VehicleDoor)thisDoor).Close();
                                                    break;
                                                }
                                            }
                                            brkHelp = false;
                                        }
                                        // Without a brake push, holds the door at the last angle
                                        // the raise loop set.
                                        thisveh.Door((VehicleDoor)thisDoor).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    // No animation: the door is simply opened on every tick at or
                                    // above the open speed.
                                    thisveh.Door((VehicleDoor)thisDoor).Open();
                                }
                            }
                            else
                            {
                                // Below the open speed, a door left raised by a brake push is
                                // lowered by brakeSpeed per step. It stops when the game reports
                                // it closed, when the angle reaches 0, or after 351 steps with
                                // Close().
                                if (setArray[8] == "1")
                                {
                                    if (brkHelp)
                                    {
                                        float initAnglmod = thisveh.Door((VehicleDoor)thisDoor).Angle;
                                        for (var i = 0f; thisveh.Door((VehicleDoor)thisDoor).Angle > 0; i++)
                                        {
                                            Wait(20);
                                            thisveh.Door((VehicleDoor)thisDoor).Angle = initAnglmod;
                                            initAnglmod -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (!thisveh.Door((VehicleDoor)thisDoor).isOpen)
                                            {
                                                break;
                                            }
                                            else if (i >= 350)
                                            {
                                                thisveh.Door((VehicleDoor)thisDoor).Close();
                                                break;
                                            }
                                        }
                                        brkHelp = false;
                                    }
                                }
                            }

                            //---------------------------------------------------------------------------------------- Tür bei Speed
                            if (thisveh.Speed <= closeSpeed)
                            {
                                // At or below the close speed, the animated variant first steps
                                // down by column 11, then by brakeSpeed; without animation only
                                // the brakeSpeed descent runs.
                                if (setArray[12] == "1")
                                {
                                    float initAngl = thisveh.Door((VehicleDoor)thisDoor).Angle;

                                    // Up to 151 steps of column 11 each; once the angle is within
                                    // one step of zero, it switches to the finer descent and
                                    // leaves the outer loop.
                                    for (var i = 0f; i <= 150; i++)
                                    {
                                        Wait(20);
                                        thisveh.Door((VehicleDoor)thisDoor).Angle = initAngl;
                                        initAngl -= float.Parse(setArray[11], CultureInfo.InvariantCulture);
                                        if (thisveh.Door((VehicleDoor)thisDoor).Angle <= float.Parse(setArray[11], CultureInfo.InvariantCulture))
                                        {
                                            float initAnglmod = thisveh.Door((VehicleDoor)thisDoor).Angle;
                                            // Continues down by brakeSpeed until the door reads as
                                            // not open or the angle reaches 0, with a Close()
                                            // after 351 steps.
                                            for (var k = 0f; thisveh.Door((VehicleDoor)thisDoor).Angle > 0; k++)
                                            {
                                                Wait(20);
                                                thisveh.Door((VehicleDoor)thisDoor).Angle = initAnglmod;
                                                initAnglmod -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!thisveh.Door((VehicleDoor)thisDoor).isOpen)
                                                {
                                                    break;
                                                }
                                                else if (k >= 350)
                                                {
                                                    thisveh.Door((VehicleDoor)thisDoor).Close();
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Same descent as the inner loop above, started straight from
                                    // the present angle.
                                    float initAnglmod = thisveh.Door((VehicleDoor)thisDoor).Angle;
                                    for (var i = 0f; thisveh.Door((VehicleDoor)thisDoor).Angle > 0; i++)
                                    {
                                        Wait(20);
                                        thisveh.Door((VehicleDoor)thisDoor).Angle = initAnglmod;
                                        initAnglmod -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (!thisveh.Door((VehicleDoor)thisDoor).isOpen)
                                        {
                                            break;
                                        }
                                        else if (i >= 350)
                                        {
                                            thisveh.Door((VehicleDoor)thisDoor).Close();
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
        /// Returns the first non-comment line whose field 0 equals key and whose field keyT equals
        /// which1 (or "1" when keyT is 10); otherwise "NADA". Example: key "123", keyT 1, which1
        /// "3" matches "123,3,…".
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";

            // The file is opened read-only on every call; FileMode.Open throws if the path does
            // not exist.
            using (var fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new StreamReader(fs))
                {
                    bool found = false;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Lines starting with "#" are comments, and lines too short to have field
                        // keyT are skipped.
                        if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                        {
                            string[] vehData = line.Split(',');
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

                            // Both fields are compared as exact strings, so spaces around commas
                            // would prevent a match.
                            if (vehData[0] == key && colValue == verification)
                            {
                                // The first match wins; later lines for the same vehicle and
                                // column value are never read.
                                keyValue = line;
                                found = true;
                                reader.Close();
                                break;
                            }
                            // Clears the result after each non-matching data line, so the value
                            // returned after the loop is either the matched line or "NADA".
                            keyValue = "NADA";
                            found = false;
                        }
                    }
                    reader.Close();
                }
            }
            return keyValue;
        }
    }
}
