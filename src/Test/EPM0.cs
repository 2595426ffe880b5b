/*
 * Moves one configured door of the player's current vehicle, driven by comma-separated lines of
 * ./scripts/moveDoors.ini that are matched on the vehicle's model hash. Three tick handlers look
 * the vehicle up again on every tick: one ties the door angle to the headlights, one records
 * whether the backward game key is held, and one raises or lowers the door by road speed while the
 * mode string is "Auto". Two key handlers switch that mode from the numpad, show debug text, and
 * move the door with configured keys. The handlers share the mode, the brake flags and the last
 * raised angle through fields. Every stepped door movement is a loop that writes an angle, waits
 * 20 ms and moves on by a fixed step.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using GTA;

namespace Test {
    internal class EPM0:Script
    {
        /// <summary>
        /// Set when a two-sides manual open finishes (column 14 is "1"). It makes GetKeypress enter
        /// its closing branch in the same key press, and it is cleared again once that branch
        /// closes the door.
        /// </summary>
        bool bOpen = false;
        /// <summary>
        /// Mode string compared as exact text. "Auto" lets ChopShopExample_Tick move the door, and
        /// "Manual" lets GetKeypress act; NumPad0 and NumPad2 switch between them.
        /// </summary>
        public string bOn = "Auto";

        /// <summary>
        /// Written on every tick by PressKeyBrake from the backward game key and read by
        /// ChopShopExample_Tick to decide on the brake swing. It keeps its last value while the
        /// player is on foot or no line matches.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        public bool brkHelp = false;

        /// <summary>
        /// Passed as text to ReadSettings as the value column 1 must hold. At 0, only lines whose
        /// column 1 is "0" are picked up by the manual and automatic handlers.
        /// </summary>
        public int doorNumb = 0; // TF door number
        /// <summary>
        /// Holder for the matched INI line. Every handler overwrites it before use, so it only
        /// means something inside the handler that just set it.
        /// </summary>
        private string vehLine; // Handling

        public int door;
        public string keyValue;
        public string lineValue;

        public string line;
        /// <summary>
        /// Angle last written by the automatic raising loop. It is written back onto the door
        /// whenever the brake branch is not taken.
        /// </summary>
        public float keepRais;

        /// <summary>
        /// Target angle, kept as text, for the automatic multi-step raise: column 13, or "200" when
        /// that column parses to 0.0001 or less.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Angle step, kept as text, for the brake swing and for the slow-speed lowering. It is set
        /// only while the car is at or above the open speed, so lowering uses whatever the last
        /// fast tick stored, or "200" before any fast tick.
        /// </summary>
        public string brakeSpeed = "200";



        /// <summary>
        /// Wires the handlers: three run on every tick and two on every key press.
        /// </summary>
        public EPM0() {

            Tick += GetLightsOnOff_Tick;
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            
            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;


        }

        // E TAKT
        private void GetLightsOnOff_Tick(object sender, EventArgs e) {

            if (Player.Character.isInVehicle()) {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                // With keyT 10, ReadSettings accepts only a line whose column 0 is the model hash
                // and whose column 10 is "1". The third argument is ignored in that case.
                this.vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (this.vehLine != "NADA") {
                    string[] lightSettings = this.vehLine.Split(',');
                    // Column 16 "1" enables the headlight link. Column 1 picks the door, column 17
                    // is the step per 20 ms and column 18 is the target angle.
                    if (lightSettings[16] == "1") {
                        if (playerVeh.LightsOn) {
                            if (lightSettings[9] == "1") { GTA.Game.DisplayText("LICHT: AN "); }
                            int doorTTF = Convert.ToInt32(lightSettings[1]); // T´s FU´s Door
                            float curRaisAngle = playerVeh.Door((VehicleDoor)doorTTF).Angle;
                            string lightsAngle = lightSettings[18];
                            // The raise starts only while the door is below the target. With the
                            // lights left on, later ticks therefore skip the loop.
                            if (curRaisAngle < float.Parse(lightsAngle, CultureInfo.InvariantCulture)) {

                                // Each pass writes the angle and then adds the step. Example:
                                // start 0, step 10, target 45 writes 0, 10, 20, 30, 40, 50; once
                                // the door reports 50, Open() ends the loop. The counter i sets no
                                // bound here, because the 250 cap below tests the angle value.
                                for (float i = 0; playerVeh.Door((VehicleDoor)doorTTF).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture); i += 1) {
                                Wait(20);
                                keepRais = curRaisAngle;
             					playerVeh.Door((VehicleDoor)doorTTF).Angle = curRaisAngle;
             					curRaisAngle = curRaisAngle+(float.Parse(lightSettings[17], CultureInfo.InvariantCulture));
                                if (playerVeh.Door((VehicleDoor)doorTTF).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
             					{
             						playerVeh.Door((VehicleDoor)doorTTF).Open();
             						break;
             					}if (curRaisAngle >= 250) {
                                    playerVeh.Door((VehicleDoor)doorTTF).Open();
                                    break;
                                }
                                
                            }
                            }
                        } else {
                            if (lightSettings[9] == "1") { GTA.Game.DisplayText("LICHT: AUS "); }
                            int doorTTF = Convert.ToInt32(lightSettings[1]); // T´s FU´s Door
                            float actAngle = playerVeh.Door((VehicleDoor)doorTTF).Angle;
                            // Runs on every tick while the lights are off and the door is above 0,
                            // lowering it by column 17 each 20 ms. It stops when the door no
                            // longer reports open, or after 251 passes (about five seconds of
                            // waits).
                            for (float i = 0; playerVeh.Door((VehicleDoor)doorTTF).Angle > 0f; i += 1) {
                            Wait(20);
             				playerVeh.Door((VehicleDoor)doorTTF).Angle = actAngle;
             				actAngle = actAngle-(float.Parse(lightSettings[17], CultureInfo.InvariantCulture));
                                if (playerVeh.Door((VehicleDoor)doorTTF).isOpen == false)
             					{
             						playerVeh.Door((VehicleDoor)doorTTF).Close();
             						break;
             					}if (i >= 250) {
                                    playerVeh.Door((VehicleDoor)doorTTF).Close();
                                    break;
                                }
                                
                            }
                        }
                    }
                }

            }
        }
        // E TAKT ENDE

        private void PressKeyBrake(object sender, EventArgs e)
        {
            // Refreshes both brake flags from the MoveBackward game key, but only for a vehicle
            // that has a column-10 "1" line.
            if (Player.Character.isInVehicle()) {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                this.vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (this.vehLine != "NADA") {
                    string[] handling = this.vehLine.Split(',');
                    // check if the INI key equals the currently controlled vehicle

                    // Release usual Brakes, pressed on every fps
                    if (Game.isGameKeyPressed(GameKey.MoveBackward)) {
                        itBreaks = true;
                        brakePressed = true;
                        // Column 9 "1" turns on the on-screen debug text, here and in the other
                        // handlers.
                        if (handling[9] == "1") { GTA.Game.DisplayText("Bremse: "+brakePressed); }
                    } else {
                        itBreaks = false;
                        brakePressed = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears both brake flags when the pressed key's name is "Down", using the same lookup as
        /// PressKeyBrake, so the debug text then shows False.
        /// </summary>
        private void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle()) {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                this.vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (this.vehLine != "NADA") {
                    string[] handling = this.vehLine.Split(',');
                    // check if the INI key equals the currently controlled vehicle

                    // Release usual Brakes, pressed on every fps
                    if (e.Key.ToString().Trim() == "Down") {
                        itBreaks = false;
                        brakePressed = false;
                        if (handling[9] == "1") { GTA.Game.DisplayText("Bremse: "+brakePressed); }
                    }
                }
            }
        }
        


        // ECHO TASTATUR
        private void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // NumPad0 and NumPad2 set the mode string that the other handlers compare; NumPad8
            // only shows information.
            switch (e.Key)
            {
                case Keys.NumPad0:
                    bOn = "Auto";
                    GTA.Game.DisplayText("EPM: AUTO", 15000);
                    if (Player.Character.isInVehicle()) {
                        Vehicle playerVeh = Player.Character.CurrentVehicle;
                        // Uses the column-10 lookup, so the speed, mode and line text appears only
                        // for vehicles whose line has column 10 "1" and column 9 "1".
                        this.vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        string state = this.vehLine;
                        if (this.vehLine != "NADA") {
                            string[] handling = this.vehLine.Split(',');
                            if (handling[9] == "1") { state = bOn.ToString(); GTA.Game.DisplayText("Speed: "+playerVeh.Speed+" State: "+state+" | INI Line: "+this.vehLine.Replace(",", ", ")); }
                        }
                    }
                    break;
                case Keys.NumPad2:
                    GTA.Game.DisplayText("EPM: MANUAL", 15000);
                    bOn = "Manual";
                    break;
                case Keys.NumPad8:
                   if (Player.Character.isInVehicle()) {
                        Vehicle playerVeh = Player.Character.CurrentVehicle;
                        this.vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        string state = this.vehLine;
                        if (this.vehLine != "NADA") {
                            string[] handling = this.vehLine.Split(',');
                            // When no line matches, or column 9 is not "1", the model hash is
                            // shown for 15 seconds instead. That text is what column 0 must hold
                            // for this vehicle.
                            if (handling[9] == "1") { state = bOn.ToString(); GTA.Game.DisplayText("Speed: "+playerVeh.Speed+" State: "+state+" | INI Line: "+this.vehLine.Replace(",", ", ")+" | "); }else{
                            GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);} } else { GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000); }
                    }
                    break;
                case Keys.NumPad1: // empty
                    break;
                default: // empty
                    break;
            }
        }

        /// <summary>
        /// Moves the door by key for vehicles matched on column 1 equal to doorNumb. It acts only
        /// when column 8 is "0" or "2", column 6 is "1", and either the mode is Manual or column 19
        /// is "1". Keys are compared by their Keys enum names, so columns 4 and 5 must hold names
        /// such as NumPad7.
        /// </summary>
        private void GetKeypress(object sender, GTA.KeyEventArgs e) {
            
            // CHECK PLAYER IN VEHICLE
            if (Player.Character.isInVehicle()) {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                this.vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, this.doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (this.vehLine != "NADA") {
                    string[] handling = this.vehLine.Split(',');
                    // check if the INI key equals the currently controlled vehicle
                    
                    // CHECK IF HANDLING IS FALSE, IF NOT TRIGGER MANUAL OR AUTO
                    if (handling[8] == "0" || handling[8] == "2") {
                         if (handling[6] == "1") {
                            
                            bool bManual = (this.bOn == "Manual" | handling[19] == "1");

                            // MANUAL MODE no PAKT
                            if (bManual) {
                                
                                // In two-sides mode (column 14 "1"), the column-5 key opens the
                                // door as well.
                                bool twoSides = (handling[14] == "1" & e.Key.ToString() == handling[5]);

                                // WINDOW UP MANUAL
                                if (e.Key.ToString() == handling[4] | twoSides) {
                                    int doorT = Convert.ToInt32(handling[1]); // T´s Door
                                    float handDura=float.Parse(handling[11], CultureInfo.InvariantCulture); // Handling: Dauer

                                    // Multi-step opening starts from the step value itself, not
                                    // from the current angle. It adds column 11 every 20 ms until
                                    // the door reports fully open or 251 passes are done. Without
                                    // multi-step, Open() is called once.
                                    bool multiStep=(handling[12] == "1"); // Mehitstufen an/aus
                                    if (multiStep) { 
        		                        for (float i = 0; !playerVeh.Door((VehicleDoor)doorT).isFullyOpen; i += 1) {
        		                        Wait(20);
                     					playerVeh.Door((VehicleDoor)doorT).Angle = handDura;
                     					handDura = handDura+(float.Parse(handling[11], CultureInfo.InvariantCulture));
                                        if (playerVeh.Door((VehicleDoor)doorT).isFullyOpen)
                     					{
                     						playerVeh.Door((VehicleDoor)doorT).Open();
                                            if (handling[14] == "1") { bOpen = true; }
                     						break;
                     					}if (i >= 250) {
                                            playerVeh.Door((VehicleDoor)doorT).Open();
                                            if (handling[14] == "1") { bOpen = true; }
                                            break;
                                        }
                        
                                    }
                                    }else{
                     					playerVeh.Door((VehicleDoor)doorT).Open();
     					            if (handling[14] == "1") { bOpen = true; }
                     				}
                                    } if ((e.Key.ToString() == handling[5]) | bOpen ) {
                                    
                                    // WINDOW DOWN MANUAL
                                    this.door = Convert.ToInt32(handling[1]); // T´s Door
                                    // This branch is also reached in the same key press right
                                    // after a two-sides open, because bOpen was just set. In that
                                    // mode either key therefore opens the door, waits column 15
                                    // seconds and closes it; column 15 "3" gives Wait(3000).
                                    float closeSpeed=float.Parse(handling[2], CultureInfo.InvariantCulture); // Öffnungswinkel
                                    
                                    // Outside two-sides mode, closing is skipped while the car is
                                    // faster than column 2.
                                    if (playerVeh.Speed <= closeSpeed | handling[14] == "1") {
                                        
                                        if (handling[14] == "1") { // two sides, waitTwo
                                            // Column 15 must be a whole number of seconds, since
                                            // int.Parse throws on text such as "1.5".
                                            int delay = int.Parse(handling[15]);
                                            delay = delay * 1000;
                                            Wait(delay);
                                        }

                                        bool multiStep=(handling[12] == "1"); // Mehitstufen an/aus
                                        if (multiStep) { 
                                            // Lowers from the current angle by column 11 per 20 ms
                                            // for at most 151 passes, then calls Close() once the
                                            // door is at or below one step. Example: angle 60,
                                            // step 20 writes 60, 40, 20, and the check after 20
                                            // closes the door.
                                            float doorAngle = playerVeh.Door((VehicleDoor)this.door).Angle;
        		                            for (float i = 0; i <= 150; i += 1) {
        		                            Wait(20);
                     					    playerVeh.Door((VehicleDoor)this.door).Angle = doorAngle;
                     					    doorAngle = doorAngle-(float.Parse(handling[11], CultureInfo.InvariantCulture));
                                            if (playerVeh.Door((VehicleDoor)this.door).Angle <= float.Parse(handling[11], CultureInfo.InvariantCulture))
                     					    {
                     						    playerVeh.Door((VehicleDoor)this.door).Close();
                                                if (handling[14] == "1") { bOpen = false; }
                     						    break;
                     					    }
                                        }
                                        }else{
                                        playerVeh.Door((VehicleDoor)this.door).Close();
                                        if (handling[14] == "1") { bOpen = false; }
                                        }

                                    }

                                }
                                
                            }

                        }
                        
                        
                    }

                }
                
            }
        }
        // ECHO TASTATUR ENDE
        

        // AUTOMATIC MODE
        private void ChopShopExample_Tick(object sender, EventArgs e) {

            // Acts only in Auto mode and only for lines with column 7 "1". Column 2 is the speed
            // at or above which the door rises, and column 3 the speed at or below which it
            // closes.
            if (this.bOn == "Auto") {

            if (Player.Character.isInVehicle()) {
                Vehicle playerVeh = Player.Character.CurrentVehicle;
                this.vehLine = ReadSettings(playerVeh.Model.Hash.ToString(), 1, this.doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (this.vehLine != "NADA") {
                    string[] handling = this.vehLine.Split(',');
                    // check if the INI key equals the currently controlled vehicle

                    int door = Convert.ToInt32(handling[1]); // T´s Door
                    float openSpeed=float.Parse(handling[2], CultureInfo.InvariantCulture); // Öffnungswinkel
                    float closeSpeed=float.Parse(handling[3], CultureInfo.InvariantCulture); // Öffnungsgeschwindigkeit

                    // check if retracers is threaded for multiple motors
                    if (handling[7] == "1") {

                        if (playerVeh.Speed >= openSpeed) {
                            
                            
                            // BRAKE IS 0.0, SET TO MAXIMUM
                            if (float.Parse(handling[13], CultureInfo.InvariantCulture) <= 0.0001) {
                                // The threshold is compared after parsing, so "0", "0.0" and
                                // negative values all give 200.
                                oeffnWinkl = 200.ToString();
                            } else {
                                oeffnWinkl = handling[13];
                            }
                            
                            // BRAKE IS 0.0, SET TO MAXIMUM
                            if (float.Parse(handling[21], CultureInfo.InvariantCulture) <= 0.0001) {
                                brakeSpeed = 200.ToString();
                            } else {
                                brakeSpeed = handling[21];
                            }

                            // is actual angle
                            float doorAngle = playerVeh.Door((VehicleDoor)door).Angle;
                            // Column 12 "1" selects stepped movement; any other value opens the
                            // door in one call.
                            bool multiStep=(handling[12] == "1"); // Mehitstufen an/aus
                            
                            // multiple position motor
                            if (multiStep) {
                                
                                // NEW LOOP USA PUSH
                        	    for (float i = 0; playerVeh.Door((VehicleDoor)door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i += 1) {
                        	    // Raises from the current angle by column 11 each 20 ms while the
                        	    // door is at or below oeffnWinkl. Example: angle 0, step 30,
                        	    // target 100 writes 0, 30, 60, 90, 120 and leaves keepRais at 120.
                        	    // On the next fast tick the door is already above the target, so
                        	    // the loop is skipped.
                        	    Wait(20);
                                keepRais = doorAngle; // keep current raised angle
       							playerVeh.Door((VehicleDoor)door).Angle = doorAngle;
       							doorAngle = doorAngle+(float.Parse(handling[11], CultureInfo.InvariantCulture));
                                if (playerVeh.Door((VehicleDoor)door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
       							{
       								// opening OK
       								break;
       							}if (i >= 250) {
                                    playerVeh.Door((VehicleDoor)door).Open();
                                    break;
                                }
                            }
        
                                brkHelp = false;

                                // With the backward key held and column 8 "1" or "2", the door
                                // swings on by brakeSpeed per 20 ms until it reports fully open or
                                // 251 passes are done. A push of column 20 along the vehicle's own
                                // Y axis is then applied, and this repeats on every tick the key
                                // stays held.
                                if (this.itBreaks & (handling[8] == "1" | handling[8] == "2")) {

                                    float brakeAngle = playerVeh.Door((VehicleDoor)door).Angle;
                        	        for (float i = 0; playerVeh.Door((VehicleDoor)door).Angle <= 359f; i += 1) {
                        	        Wait(20);
       							    playerVeh.Door((VehicleDoor)door).Angle = brakeAngle;
       							    brakeAngle = brakeAngle+(float.Parse(brakeSpeed, CultureInfo.InvariantCulture));
                                    if (playerVeh.Door((VehicleDoor)door).isFullyOpen)
       							    {
       								    // opening OK
       								    break;
       							    }if (i >= 250) {
                                        playerVeh.Door((VehicleDoor)door).Open();
                                        break;
                                    }
                        	        }

                                    // PUSH THE CAR TO PUSH INTERIA
                    				float brakeForce = float.Parse(handling[20], CultureInfo.InvariantCulture);
                    				Vector3 force = new Vector3(0, brakeForce, 0);
                    				playerVeh.ApplyForceRelative(force);

                                    // my brake is made
                                    brkHelp = true;

                                    doorAngle = 0f;


                                } else {
                                    if (brkHelp) {

                                    // then close window partially
                                    float closeAngle = playerVeh.Door((VehicleDoor)door).Angle;
                        	        for (float i = 0; playerVeh.Door((VehicleDoor)door).Angle > 0f; i += 1) {
                        	        Wait(20);
       							    playerVeh.Door((VehicleDoor)door).Angle = closeAngle;
       							    closeAngle = closeAngle-(float.Parse(brakeSpeed, CultureInfo.InvariantCulture));
                                    if (playerVeh.Door((VehicleDoor)door).isOpen == false)
       							    {
       								    // closeing was ok
       								    break;
       							    }if (i >= 250) {
                                    playerVeh.Door((VehicleDoor)door).Close();
                                    break;
                                }
                        	        }
                                    brkHelp = false;
                                    }

                                    // The brake swing does not touch keepRais, so once the key is
                                    // released this puts the door back at the last raised angle.
                                    playerVeh.Door((VehicleDoor)door).Angle = keepRais; // keep current raised angle

                                }


                                // SINGLE POSITION MOTOR
                            } else {
                                // Single-position doors simply open on every fast tick.
                                playerVeh.Door((VehicleDoor)door).Open();
                            }
                    
                        } else {
                            // JUST CLOSE WINDOW IF SPEED IS SLOW
                            if (handling[8] == "1" | handling[8] == "2") {
                                // Below the open speed, the door is lowered by brakeSpeed per 20
                                // ms until it reports 0.001 or less, no longer reports open, or
                                // 351 passes are done. A large step such as the initial "200"
                                // finishes from 100 in two passes: it writes 100, then -100.
                                float closeAngle = playerVeh.Door((VehicleDoor)door).Angle;
                        	    for (float i = 0; playerVeh.Door((VehicleDoor)door).Angle > 0f; i += 1) {
                        	    Wait(20);
       							playerVeh.Door((VehicleDoor)door).Angle = closeAngle;
       							closeAngle = closeAngle-(float.Parse(brakeSpeed, CultureInfo.InvariantCulture));
                                if (playerVeh.Door((VehicleDoor)door).Angle <= 0.001)
       							{
       								// closeing was ok
       								playerVeh.Door((VehicleDoor)door).Close();
       								break;
       							}if (playerVeh.Door((VehicleDoor)door).isOpen == false)
       							{
       								// closeing was ok
       								playerVeh.Door((VehicleDoor)door).Close();
       								break;
       							}if (i >= 350) {
                                    playerVeh.Door((VehicleDoor)door).Close();
                                    break;
                                }
                            }
                            }
                        }


                            // CLOSE WINDOW
                        if (playerVeh.Speed <= closeSpeed) {
                            
                            // At or below column 3, multi-step with column 8 "0" or "2" lowers by
                            // column 11 for up to 351 passes until the door is within one step;
                            // otherwise Close() is called at once. This can run in the same tick
                            // right after the slow-speed lowering above.
                            if ((handling[8] == "0" || handling[8] == "2") && handling[12] == "1") { // MUTLI $ TWO BUTTONS
                                float closeAngle = playerVeh.Door((VehicleDoor)door).Angle;
                                for (float i = 0; i <= 350; i += 1) {
                                Wait(20);
                     		    playerVeh.Door((VehicleDoor)door).Angle = closeAngle;
                     		    closeAngle = closeAngle-(float.Parse(handling[11], CultureInfo.InvariantCulture));
                                if (playerVeh.Door((VehicleDoor)door).Angle <= float.Parse(handling[11], CultureInfo.InvariantCulture))
                     			{
                     				// closed
                     				playerVeh.Door((VehicleDoor)door).Close();
                     				break;
                     			}
                            }
                            }else{
                     		// closed
                     		playerVeh.Door((VehicleDoor)door).Close();
     					    }
                    }
                }
                
                }
            }
            }
        }
        // AUTOMATIC MODE ENDE

        // READ TEXT FILE START ****
        private string ReadSettings(string key,int keyT, string which1,string iniFilePath) {
            // Reads the file from the top on every call and returns the first line that does not
            // start with # and whose column 0 equals key and column keyT equals which1, or "NADA"
            // if there is none. For keyT 10 the value must be "1". Lines with keyT or fewer fields
            // are skipped before indexing. Example: key "123", keyT 1, which1 "0" matches
            // "123,0,..." but not "123,2,...". The FileStream constructor throws if the file is
            // missing, and nothing here catches it.
            this.lineValue =  "no";
            this.keyValue = "NADA";

    	    // Create an instance of StreamReader to read from a file.
    	    // The using statement also closes the StreamReader.
    	    using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs)) {
                bool found = false;
        	    // While not at the end of the file and haven't found the string, continue reading.
        	    while (((this.line = sr.ReadLine()) != null) && !found) {
                    // Comparisons are exact text, so a space after a comma stops a field from
                    // matching.
                    if (!this.line.StartsWith("#") && this.line.Split(',').Length > keyT) {
        		    // splits the given Line in segments
        		    string[] vehData = this.line.Split(',');
                        string colValue;
                        string verification;

                        if (keyT == 10) {
                            colValue = vehData[10];
                            verification = "1";
                        } else {
                            colValue = vehData[keyT];
                            verification = which1;
                        }
                        
        		    if (vehData[0] == key & colValue == verification) {
                        this.keyValue = this.line;
                        found = true;
                        sr.Close();
                        break;
                    }
                    this.keyValue = "NADA";
        		    found = false;
        		    }
        	    }
                    sr.Close();   
            }
            return this.keyValue;
        }
        // READ TEXT FILE END ****
    }
}
