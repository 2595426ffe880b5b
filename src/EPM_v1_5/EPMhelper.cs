/*
 * Pushes the player's current vehicle in response to keys that are configured per model in
 * moveDoors.ini. Each key event and each tick re-reads the file through ReadSettings to find the
 * row whose first field is the vehicle's model hash and whose second field equals doorNumb.
 * Key-down sets myKeyWatch to 1 or 2 for the keys named in fields 4 and 5, and key-up sets it to
 * 3. The tick handler then applies a force whose sign follows that state and whose size comes from
 * field 20. Tick and key-up act only when field 23 is "0" and field 25 is "1".
 */
using GTA;
using GTA.Native;
using System;
using System.Globalization;
using System.IO;

namespace EPM_v1_5
{
    class EPMhelper : Script
    {

        private string vehLine;
        public string keyValue, lineValue, line;
        public string bOn = "Auto";
        public bool itBreaks = false, brakePressed = false, brkHelp = false;
        /// <summary>
        /// doorNumb is compared as text against the second field of each ini row, so only rows with
        /// "6" there are used. myKeyWatch carries key state from the key handlers to the tick: 0
        /// before any key, 1 or 2 while a key is held, and 3 after release, which applies no force.
        /// </summary>
        public int doorNumb = 6, myKeyWatch = 0;

        public EPMhelper()
        {
            Tick += ApplyPlaneForce_Tick;
            KeyDown += new KeyEventHandler(GetKeypressDown);
            KeyUp += new KeyEventHandler(GetKeypressUp);
        }
        // find keypress for doors when pressed

        private void GetKeypressDown(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                // Gets the whole matching row, or "NADA" when no row matches. The file is opened
                // on every call, and a missing file throws FileNotFoundException.
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] items = vehLine.Split(',');
                    // A matching row needs at least 24 comma-separated fields here, or the
                    // indexing throws.
                    if (items[23] == "0")
                    {
                        if (System.Convert.ToInt32(items[1]) == doorNumb)
                        {
                            // The key name from ToString, such as "Left", must match the text in
                            // field 4 or 5 exactly, including case.
                            if (e.Key.ToString() == items[4])
                            {
                                myKeyWatch = 1;
                            }
                            if (e.Key.ToString() == items[5])
                            {
                                myKeyWatch = 2;
                            }
                        }
                    }
                }
            }
        }

        private void GetKeypressUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] items = vehLine.Split(',');
                    // Unlike key-down, release also requires field 25 to be "1". Both configured
                    // keys map to 3, so the force stops on the next tick.
                    if (items[23] == "0" && items[25] == "1")
                    {
                        if (System.Convert.ToInt32(items[1]) == doorNumb)
                        {
                            if (e.Key.ToString() == items[4])
                            {
                                myKeyWatch = 3;
                            }
                            if (e.Key.ToString() == items[5])
                            {
                                myKeyWatch = 3;
                            }
                        }
                    }
                }
            }
        }

        private void ApplyPlaneForce_Tick(object sender, EventArgs e)
        {

                   if (Player.Character.isInVehicle())
                   {
                       Vehicle veh = Player.Character.CurrentVehicle;
                       vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                       if (vehLine != "NADA")
                        {
                            string[] items = vehLine.Split(',');
                            if (items[23] == "0" && items[25] == "1")
                            {
                                // Hazard lights and proofing are set again on every tick while the
                                // row is active, not only while a key is held.
                                veh.HazardLightsOn = true;
                                veh.MakeProofTo(false, false, false, true, false);
                                if (System.Convert.ToInt32(items[1]) == doorNumb)
                           {
                            if (myKeyWatch == 1)
                            {
                               // InvariantCulture makes "2.5" parse as 2.5 whatever the system's
                               // decimal separator is.
                               float forceMag = float.Parse(items[20], CultureInfo.InvariantCulture);
                               // With field 20 set to "2.5", doorForceEdit becomes (0, -2.5, 0)
                               // and is passed along with (1, 0, 0). State 2 below flips it to (0,
                               // 2.5, 0).
                               float oX = 0, oY = -forceMag, oZ = 0;
                               Vector3 doorForceEdit = new Vector3(oX, oY, oZ);
                               veh.ApplyForceRelative(new Vector3(1, 0, 0), doorForceEdit);
                               veh.ApplyForceRelative(new Vector3(-1, 0, 0));
                            }
                            if (myKeyWatch == 2)
                            {
                               float forceMag = float.Parse(items[20], CultureInfo.InvariantCulture);
                               float oX = 0, oY = forceMag, oZ = 0;
                               Vector3 doorForceEdit = new Vector3(oX, oY, oZ);
                               veh.ApplyForceRelative(new Vector3(1, 0, 0), doorForceEdit);
                               veh.ApplyForceRelative(new Vector3(-1, 0, 0));
                            }
                           }             
                        }
                    }
                }
        }

        // read settings from ini file
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            // Returns the first non-comment row whose first field equals key and whose column keyT
            // equals which1, or "NADA" if there is none. When keyT is 10, which1 is ignored and
            // column 10 must be "1". For key "12345", keyT 1 and which1 "6", the row "12345,6,..."
            // matches, while "12345,5,..." and "#12345,6,..." do not.
            lineValue = "no";
            keyValue = "NADA";
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(fs))
            {
                bool found = false;
                while ((line = reader.ReadLine()) != null && found == false)
                {
                    // A row must have more than keyT fields so the column read below exists;
                    // shorter rows are skipped instead of throwing.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        string[] vehData = line.Split(',');
                        string colValue, verification;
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
                        if (vehData[0] == key && colValue == verification)
                        {
                            // keyValue and line are public fields reused across calls, so they
                            // keep the values from the last call afterwards.
                            keyValue = line;
                            found = true;
                            reader.Close();
                            break;
                        }
                        else
                        {
                            // A non-match only resets the result, so later rows are still checked;
                            // the loop stops at the first hit.
                            keyValue = "NADA";
                            found = false;
                        }
                    }
                }
                reader.Close();
            }
        return keyValue;
        }
    }
}
