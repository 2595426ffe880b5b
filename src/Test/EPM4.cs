/*
 * Moves one door of the player's current vehicle in timed steps, using rows of a comma-separated
 * settings file matched by the vehicle's model hash. Three tick handlers run each frame. One
 * raises or lowers a door with the headlights. One opens and closes a door by speed and, while the
 * MoveBackward key is held, adds a further lift and a relative force. One records whether that key
 * is down. Key handlers switch between Auto and Manual mode, show debug text, and move the door on
 * configured keys. Every handler rereads the file through ReadSettings, and the handlers share the
 * mode, brake and angle fields.
 */
using GTA;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Test
{
    /// <summary>
    /// A Script subclass whose constructor hooks the handlers below onto the base class Tick and
    /// KeyDown events.
    /// </summary>
    class EPM4 : Script
    {
        /// <summary>
        /// Set only when column 14 is "1" and GetKeypress has just opened the door, so the close
        /// block later in the same call runs without the close key; it is cleared after closing.
        /// </summary>
        bool bOpen = false;
        string vehLine;
        /// <summary>
        /// Mode string, "Auto" or "Manual", set by NumPad0 and NumPad2; ChopShopExample_Tick acts
        /// only in "Auto", and GetKeypress acts in "Manual" or when column 19 is "1".
        /// </summary>
        public string bOn = "Auto";
        public int door;
        /// <summary>
        /// Rewritten from the MoveBackward key by PressKeyBrake and read by ChopShopExample_Tick.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// True after a brake lift and force were applied; the next high-speed tick without braking
        /// lowers the door by brakeSpeed steps and clears it.
        /// </summary>
        public bool brkHelp = false;
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// Value matched against column 1 by the speed and key lookups, so those handlers only use
        /// rows whose door index is 4.
        /// </summary>
        public int doorNumb = 4;
        /// <summary>
        /// Holds the last angle written by the auto raise; the non-braking branch writes it back to
        /// the door.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target angle text taken from column 13, or "200" when that column is at or below 0.0001.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Step size for brake lifting and lowering, from column 21 or "200". It keeps the value
        /// set while the car was last above the opening speed, so the low-speed lowering uses that
        /// value, or 200 before any such tick.
        /// </summary>
        public string brakeSpeed = "200";

        public EPM4()
        {
            // Tick handlers run in subscription order, so PressKeyBrake updates itBreaks after
            // ChopShopExample_Tick has read it, and the speed handler sees the previous frame's
            // brake state.
            Tick += GetLightsOnOff_Tick;
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;

        }

        /// <summary>
        /// Uses the row whose column 10 is "1" and acts only when column 16 is "1". With the lights
        /// on and the door below the column 18 angle, it adds column 17 every 20 ms until the
        /// reported angle reaches column 18 or the running angle passes 250, then calls Open(). For
        /// example, a step of 2 and a target of 90 from 0 take 45 steps, about 0.9 s. With the
        /// lights off, it subtracts column 17 each step until the game reports the door not open,
        /// then calls Close().
        /// </summary>
        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                var vehicle = Player.Character.CurrentVehicle;
                // Passing 10 makes ReadSettings require column 10 to be "1", whatever the third
                // argument is; "NADA" means no row matched.
                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] vehLines = vehLine.Split(',');

                    // Rows used here need at least 19 fields, because column 18 is read below.
                    if (vehLines[16] == "1")
                    {
                        

                        if (vehicle.LightsOn)
                        {
                            // Column 9 switches on the on-screen debug text in every handler.
                            if (vehLines[9] == "1") { Game.DisplayText("LICHT: AN "); }
                        int door = Convert.ToInt32(vehLines[1]);

                        // Column 1 is cast to VehicleDoor to choose which door moves.
                        float doorAngle = vehicle.Door((VehicleDoor)door).Angle;
                        var lightsAngle = vehLines[18];
                            if (doorAngle < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                for (float i = 0; i <= 360; i++)
                                {
                                    // Wait pauses the script between steps, so the door moves over
                                    // several frames; the whole loop still runs inside one tick.
                                    Wait(20);
                                    keepRais = doorAngle;

                                    vehicle.Door((VehicleDoor)door).Angle = doorAngle;

                                    doorAngle = doorAngle + float.Parse(vehLines[17], CultureInfo.InvariantCulture);
                                    

                                    // Tests the angle the game reports, not the local counter, so
                                    // the loop ends once the door itself shows the target.
                                    if (vehicle.Door((VehicleDoor)door).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        vehicle.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                    else if (doorAngle >= 250)
                                    {
                                        // Reached when the running angle passes 250 before the
                                        // reported angle meets column 18; the door is then opened
                                        // outright.
                                        vehicle.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                }
                            
                          }
                        }
                        

                        // This branch runs on every tick while the lights are off, so even a
                        // closed door gets one 20 ms step before the isOpen check closes it.
                        if (!vehicle.LightsOn)
                        {
                            if (vehLines[9] == "1") { Game.DisplayText("LICHT: AUS "); }
                            int door = Convert.ToInt32(vehLines[1]);

                            float doorAngle = vehicle.Door((VehicleDoor)door).Angle;
                            
                                for (float i = 0; i <= 360; i++)
                                {
                                    Wait(20);

                                    vehicle.Door((VehicleDoor)door).Angle = doorAngle;

                                    // Lowers by the same column 17 step used for raising.
                                    doorAngle = doorAngle - float.Parse(vehLines[17], CultureInfo.InvariantCulture);


                                    // Stops once the game reports the door not open; the counter
                                    // check below limits the loop to 251 passes.
                                    if (!vehicle.Door((VehicleDoor)door).isOpen)
                                    {
                                        vehicle.Door((VehicleDoor)door).Close();
                                        break;
                                    }
                                    else if (i >= 250)
                                    {
                                        vehicle.Door((VehicleDoor)door).Close();
                                        break;
                                    }
                                }
                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the MoveBackward game key into itBreaks and brakePressed each tick. This happens
        /// only while the player is in a vehicle that has a column-10 row; otherwise both flags
        /// keep their last values.
        /// </summary>
        private void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                var vehicle = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] vehLines = vehLine.Split(',');

                    if (Game.isGameKeyPressed(GTA.GameKey.MoveBackward))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (vehLines[9] == "1") { Game.DisplayText("Bremse: " + brakePressed); }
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
        /// Clears both brake flags when the pressed key's name is "Down", under the same vehicle
        /// and row checks as PressKeyBrake.
        /// </summary>
        private void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                var vehicle = Player.Character.CurrentVehicle;

                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] vehLines = vehLine.Split(',');

                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (vehLines[9] == "1") { Game.DisplayText("Bremse: " + brakePressed); }
                    }
                }
            }
        }

        /// <summary>
        /// NumPad0 selects Auto and NumPad2 selects Manual, each showing a message with 15000 as
        /// its display time. NumPad0 and NumPad8 also show speed, mode and the matched column-10
        /// row when column 9 is "1". Otherwise NumPad8 shows the current model hash, which is the
        /// value column 0 must hold for a row to match this vehicle.
        /// </summary>
        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {

            string state;
            string[] vehLines;

            switch (e.Key)
            {
                case Keys.NumPad0:
                    bOn = "Auto";
                    Game.DisplayText("EPM: AUTO", 15000);
                if (Player.Character.isInVehicle())
                {
                    var vehicle = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                    state = vehLine;
                    if (vehLine != "NADA")
                    {
                        vehLines = vehLine.Split(',');
                        
                        if (vehLines[9] == "1") { state = bOn.ToString(); Game.DisplayText("Speed: " + vehicle.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ")); }
                     }
                    
                }
                break;
                case Keys.NumPad2:
                Game.DisplayText("EPM: MANUAL", 15000);
                bOn = "Manual";
                break;
                case Keys.NumPad8:
                    if (Player.Character.isInVehicle())
                    {
                        var vehicle = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        state = vehLine;
                   
                    if (vehLine != "NADA")
                    {
                        
                        vehLines = vehLine.Split(',');
                        if (vehLines[9] == "1") { state = bOn.ToString();  Game.DisplayText("Speed: " + vehicle.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | "); }
                        else
                        {
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                        }
                        
                    }else
                    {
                            // No matching row: the hash is shown so that a row can be written for
                            // this model.
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                        }
                     }
                    break;
                case Keys.NumPad1:
                    break;
            }
        }

        /// <summary>
        /// Handles the open and close keys for the row whose column 1 matches doorNumb. It needs
        /// column 6 to be "1", column 8 to be "0" or "2", and either Manual mode or column 19 set
        /// to "1". Keys are compared by their Keys enum name, so columns 4 and 5 hold names such as
        /// NumPad7. The open block and the close block run in sequence, so with column 14 set one
        /// key press opens the door, waits column 15 seconds and closes it again.
        /// </summary>
        private void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                var vehicle = Player.Character.CurrentVehicle;
                // Looks up by column 1 against "4" instead of column 10, so this row can differ
                // from the one the lights and brake handlers use.
                vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] vehLines = vehLine.Split(',');

                    if ((vehLines[8] == "0" || vehLines[8] == "2") && vehLines[6] == "1")
                    {

                        if ((bOn == "Manual" | vehLines[19] == "1"))
                        {
                            // When column 14 is "1", the column 5 key also opens the door, which
                            // makes it an open-then-close key.
                            if (e.Key.ToString() == vehLines[4] | (vehLines[14] == "1" & e.Key.ToString() == vehLines[5]))
                            {
                                int door = Convert.ToInt32(vehLines[1]);
                                // Column 11 is both the first angle and the step. With 3, the door
                                // goes to 3, 6, 9 and so on every 20 ms until the game reports it
                                // fully open or 251 steps pass.
                                float openAngle = float.Parse(vehLines[11], CultureInfo.InvariantCulture);
                                if (vehLines[12] == "1")
                                {

                                    for (float i = 0; !vehicle.Door((VehicleDoor)door).isFullyOpen; i++)
                                {
                                    Wait(20);

                                    vehicle.Door((VehicleDoor)door).Angle = openAngle;
                                    openAngle = openAngle + float.Parse(vehLines[11], CultureInfo.InvariantCulture);
                                        if (vehicle.Door((VehicleDoor)door).isFullyOpen)
                                    {
                                        vehicle.Door((VehicleDoor)door).Open();
                                        // Flags the door for the close block right below in this
                                        // same call.
                                        if (vehLines[14] == "1") { bOpen = true; }
                                        break;
                                    }
                                    else if (i >= 250) {
                                        vehicle.Door((VehicleDoor)door).Open();
                                        if (vehLines[14] == "1") { bOpen = true; }
                                        break;
                                    }
                                    }

                                }
                                else
                                {
                                    // When column 12 is not "1", the door opens in a single call
                                    // instead of in steps.
                                    vehicle.Door((VehicleDoor)door).Open();
                                    if (vehLines[14] == "1") { bOpen = true; }
                                }
                            }

                            if (e.Key.ToString() == vehLines[5] | bOpen == true)
                            {
                                // This assigns the door field, not a local.
                                door = Convert.ToInt32(vehLines[1]);
                                float closeSpeed = float.Parse(vehLines[2], CultureInfo.InvariantCulture);

                                // Closing needs a speed at or below column 2, unless column 14 is
                                // set, in which case any speed is allowed. The speed handler reads
                                // the same column as its opening speed.
                                if (vehicle.Speed <= closeSpeed | vehLines[14]=="1")
                                {
                                    if (vehLines[14] == "1")
                                    {

                                        // Column 15 is whole seconds and must parse as an int; for
                                        // example, 3 gives a 3000 ms wait before closing starts.
                                        int delay = int.Parse(vehLines[15]) * 1000;

                                        Wait(delay);
                                    }

                                    if (vehLines[12] == "1")
                                    {
                                        float closeAngle = vehicle.Door((VehicleDoor)door).Angle;
                                        // Steps down by column 11 every 20 ms for at most 151
                                        // passes, and ends with Close() once the reported angle is
                                        // at or below one step.
                                        for (float i = 0; i <= 150; i++)
                                        {
                                            Wait(20);

                                            vehicle.Door((VehicleDoor)door).Angle = closeAngle;
                                            closeAngle = closeAngle - float.Parse(vehLines[11], CultureInfo.InvariantCulture);
                                            if (vehicle.Door((VehicleDoor)door).Angle <= float.Parse(vehLines[11], CultureInfo.InvariantCulture))
                                            {
                                                vehicle.Door((VehicleDoor)door).Close();
                                                // Clearing bOpen lets the next key press start a new
                                                // open-close cycle.
                                                if (vehLines[14] == "1") { bOpen = false; }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        vehicle.Door((VehicleDoor)door).Close();
                                        if (vehLines[14] == "1") { bOpen = false; }
                                    }

                                }
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts in Auto mode when column 7 is "1". At or above the column 2 speed, it raises the
        /// door and handles braking. Below that speed, it lowers the door by brakeSpeed steps when
        /// column 8 is "1" or "2". At or below column 3, it closes the door by column 11 steps or
        /// at once. The two speed checks are separate, so if column 3 is at or above column 2, a
        /// vehicle can be raised and then closed in the same tick.
        /// </summary>
        private void ChopShopExample_Tick(object sender, System.EventArgs e)
        {
            if ((bOn == "Auto"))
            {
                if (Player.Character.isInVehicle())
                {
                  var vehicle = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                    if (vehLine != "NADA")
                    {
                        string[] vehLines = vehLine.Split(',');
                        int door = Convert.ToInt32(vehLines[1]);
                        // Rows used here need at least 22 fields, since columns up to 21 are read;
                        // decimals must use a dot because of the invariant culture.
                        float oeffnSpeed = float.Parse(vehLines[2], CultureInfo.InvariantCulture);
                        float closeSpeed = float.Parse(vehLines[3], CultureInfo.InvariantCulture);
                        if (vehLines[7] == "1")
                        {
                            if (vehicle.Speed >= oeffnSpeed)
                            {
                                // Values at or below 0.0001, such as 0, fall back to 200 for both
                                // the target angle and the brake step.
                                if (float.Parse(vehLines[13], CultureInfo.InvariantCulture) <= .0001) { oeffnWinkl = 200.ToString(); } else { oeffnWinkl = vehLines[13]; }
                                if (float.Parse(vehLines[21], CultureInfo.InvariantCulture) <= .0001) { brakeSpeed = 200.ToString(); } else { brakeSpeed = vehLines[21]; }
                                float doorAngle = vehicle.Door((VehicleDoor)door).Angle;
                                if (vehLines[12] == "1")
                                {
                                   
                                    // Raises until the reported angle reaches oeffnWinkl. With a
                                    // step of 5 and a target of 200 from 0, that takes 40 steps,
                                    // about 0.8 s. The loop is skipped when the door is already
                                    // past the target.
                                    for (float i = 0; vehicle.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++)
                                {
                                    Wait(20);
                                    // keepRais ends up as the last angle written here, which the
                                    // non-braking branch writes back to the door.
                                    keepRais = doorAngle;
                                    vehicle.Door((VehicleDoor)door).Angle = doorAngle;
                                    doorAngle = doorAngle + float.Parse(vehLines[11], CultureInfo.InvariantCulture);
                                        if (vehicle.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                        {
                                            break;
                                    }else if (i >= 250)
                                    {
                                        // After 251 steps without reaching the target, the door is
                                        // opened outright.
                                        vehicle.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                                }

                                    brkHelp = false;
                                    // Braking acts only while itBreaks is set and column 8 is "1"
                                    // or "2".
                                    if (itBreaks && (vehLines[8] == "1" || vehLines[8] == "2"))
                                    {

                                        

                                        float brakeAngle = vehicle.Door((VehicleDoor)door).Angle;
                                        // Lifts further by brakeSpeed per step until the game
                                        // reports the door fully open, the reported angle passes
                                        // 359, or 251 steps pass.
                                        for (float i = 0; vehicle.Door((VehicleDoor)door).Angle <= 359; i++)
                                        {
                                            Wait(20);
                                            vehicle.Door((VehicleDoor)door).Angle = brakeAngle;
                                            brakeAngle = brakeAngle + float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (vehicle.Door((VehicleDoor)door).isFullyOpen)
                                            {
                                               break;
                                            }else if (i >= 250)
                                            {
                                                vehicle.Door((VehicleDoor)door).Open();
                                                break;
                                            }
                                        }

                                        float brakeForce = float.Parse(vehLines[20], CultureInfo.InvariantCulture);
                                        // The force vector has only its Y component set, from
                                        // column 20, and is applied once per braking tick, so the
                                        // push repeats on every frame the key stays down.
                                        Vector3 force = new Vector3(0f, brakeForce, 0f);
                                        vehicle.ApplyForceRelative(force);
                                        brkHelp = true;

                                        doorAngle = 0.0f;

                                    }
                                    else
                                    {
                                        // brkHelp is set only after a braking tick, so this
                                        // lowering by brakeSpeed steps runs once. It stops when
                                        // the game reports the door not open, the angle reaches 0,
                                        // or 251 steps pass.
                                        if (brkHelp)
                                        {
                                            float closeAngle = vehicle.Door((VehicleDoor)door).Angle;
                                            for (float i = 0; vehicle.Door((VehicleDoor)door).Angle > 0; i++)
                                            {
                                                Wait(20);

                                                vehicle.Door((VehicleDoor)door).Angle = closeAngle;
                                                closeAngle = closeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!vehicle.Door((VehicleDoor)door).isOpen)
                                                {
                                                    break;
                                                }
                                                else
                                                if (i >= 250)
                                                {
                                                    vehicle.Door((VehicleDoor)door).Close();
                                                    break;
                                                }
                                            }
                                            brkHelp = false;
                                        }
                                            // Runs on every high-speed tick without braking and
                                            // puts the door back at keepRais, including straight
                                            // after the lowering above.
                                            vehicle.Door((VehicleDoor)door).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    // When column 12 is not "1", the door is set open on every
                                    // tick above the opening speed.
                                    vehicle.Door((VehicleDoor)door).Open();
                                }
                            }
                            else
                            {

                                // Lowers by brakeSpeed steps until the reported angle is at or
                                // below 0.001, the game reports the door not open, or 351 steps
                                // pass; each of these exits calls Close().
                                if (vehLines[8] == "1" || vehLines[8] == "2")
                                {
                                    float closeAngle = vehicle.Door((VehicleDoor)door).Angle;
                                    for (float i = 0; vehicle.Door((VehicleDoor)door).Angle > 0; i++)
                                    {
                                        Wait(20);
                                        
                                        vehicle.Door((VehicleDoor)door).Angle = closeAngle;
                                        closeAngle = closeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (vehicle.Door((VehicleDoor)door).Angle <= .001) {
                                            vehicle.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                        else
                                        if (!vehicle.Door((VehicleDoor)door).isOpen)
                                        {
                                            vehicle.Door((VehicleDoor)door).Close();
                                            break;
                                        }else
                                         if (i >= 350)
                                        {
                                            vehicle.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                    }
                                }
                            }
                        // Checked whether or not the opening branch above ran, this time against
                        // column 3.
                        if (vehicle.Speed <= closeSpeed)
                        {

                            // The stepped close runs only when column 8 is "0" or "2" and column
                            // 12 is "1". It stops one step above zero and calls Close(), or ends
                            // after 351 passes.
                            if ((vehLines[8] == "0" || vehLines[8] == "2") && vehLines[12] =="1")
                            {
                                float closeAngle = vehicle.Door((VehicleDoor)door).Angle;
                                for (float i = 0; i <= 350; i++)
                                {
                                    Wait(20);
                                    

                                    vehicle.Door((VehicleDoor)door).Angle = closeAngle;
                                    closeAngle = closeAngle - float.Parse(vehLines[11], CultureInfo.InvariantCulture);
                                    
                                        if (vehicle.Door((VehicleDoor)door).Angle <= float.Parse(vehLines[11], CultureInfo.InvariantCulture))
                                        {
                                            vehicle.Door((VehicleDoor)door).Close();
                                            break;
                                        }
                                    
                                }
                            }
                            else
                            {
                                // Otherwise Close() is called on every tick while the vehicle is
                                // at or below the column 3 speed.
                                vehicle.Door((VehicleDoor)door).Close();   
                            }
                        }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the file and reads it from the top on each call. It returns the first raw line
        /// whose column 0 equals key and whose column keyT equals which1; when keyT is 10 the
        /// wanted value is "1" and which1 is ignored. Lines starting with "#", and lines with no
        /// more than keyT fields, are skipped. It returns "NADA" when nothing matches, and the
        /// FileStream constructor throws if the file is missing.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {

            lineValue = "no";
            keyValue = "NADA";
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader read = new StreamReader(fs))
            {
                bool found = false;
                // The non-short-circuit & reads a line before found is tested, so the loop ends on
                // a match through the break below.
                while (((line = read.ReadLine()) != null) & !found)
                {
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
                            keyValue = line;
                            found = true;
                            read.Close();
                            break;
                        }
                        else
                        {
                            keyValue = "NADA";
                            found = false;
                        }
                    }
                }
                read.Close();
            }
            return keyValue;
        }

    }

}
