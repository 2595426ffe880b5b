/*
 * Opens and closes one door or panel of the player's current vehicle, driven by per-model
 * comma-separated lines in ./scripts/moveDoors.ini whose column 0 holds the model hash. Three Tick
 * handlers run every game tick: one follows the headlights, one opens and closes by vehicle speed
 * and braking while the mode is Auto, and one samples the backward game key into the brake flags
 * that the speed handler reads. Two KeyDown handlers switch between Auto and Manual, show debug
 * text, and open or close the door on the keys named in the line. Most handlers reread the ini
 * through ReadSettings, which returns the matching line or "NADA". Animations step the door angle
 * with Wait(20), so a handler can hold the script across many frames while fields such as bOn,
 * itBreaks, brkHelp, keepRais and bOpen carry state between handlers.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using GTA;
using GTA.Native;
using System.IO;

namespace Test
{
    class EPM5 : GTA.Script
    {
        /// <summary>
        /// Set only when column 14 is "1", after an open. GetKeypress then runs its close branch in
        /// the same call and clears the flag once the door is closed.
        /// </summary>
        private bool bOpen = false;
        /// <summary>
        /// Mode string compared literally: ChopShopExample_Tick acts only on "Auto", and
        /// GetKeypress accepts keys on "Manual" unless column 19 allows them in either mode.
        /// </summary>
        public string bOn = "Auto";
        /// <summary>
        /// Last line returned by ReadSettings, overwritten by whichever handler ran most recently,
        /// so each handler must read it before any other handler runs.
        /// </summary>
        private string vehLine;
        /// <summary>
        /// Door index from column 1, set in GetKeypress just before the close animation that uses
        /// it.
        /// </summary>
        public int door;
        /// <summary>
        /// Result slot of ReadSettings, reset to "NADA" at the start of every call.
        /// </summary>
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// True while the backward game key is held, as sampled each tick by PressKeyBrake;
        /// ChopShopExample_Tick reads it to decide whether to raise the door further as a brake.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// Angle written on the last step of an opening animation. The Auto handler writes it back
        /// when no brake is active, which holds the door at its open angle between ticks.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target opening angle in Auto mode, kept as a string and parsed on each loop test; taken
        /// from column 13, or "200" when that column is zero or below.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Set after a brake opening plus push, so the next tick without braking first steps the
        /// door back down at brakeSpeed before restoring keepRais.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Per-step angle increment for the brake opening and for the closing below the high speed;
        /// falls back to "200" when column 21 is zero or below.
        /// </summary>
        public string brakeSpeed = "200";
        /// <summary>
        /// The Auto and key handlers match only ini lines whose column 1 equals this value, so
        /// those handlers only ever find lines for door index 5.
        /// </summary>
        public int doorNumb = 5;

        /// <summary>
        /// All five handlers run on the script's single thread, so a Wait inside one of them also
        /// delays the other handlers.
        /// </summary>
        public EPM5()
        {

            Tick += GetLightsOnOff_Tick;
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;


            KeyDown += new GTA.KeyEventHandler(ChopShopExample_KeyDown);
            KeyDown += new GTA.KeyEventHandler(GetKeypress);

        }

        /// <summary>
        /// Each tick this looks up the line flagged with "1" in column 10. When column 16 is "1" it
        /// raises the door to the angle in column 18 while the lights are on and lowers it while
        /// they are off.
        /// </summary>
        void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {

                Vehicle currVeh = Player.Character.CurrentVehicle;
                // keyT 10 makes ReadSettings require "1" in column 10, whatever the third argument
                // is.
                vehLine = ReadSettings(currVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Split0 = vehLine.Split(',');
                    // Column 9 == "1" turns on the on-screen debug messages here and in the other
                    // handlers.
                    if (Split0[16] == "1")
                    {
                        if (currVeh.LightsOn)
                        {
                            if (Split0[9] == "1")
                            {
                                Game.DisplayText("LICHT: AN ");
                            }
                            int doorn = Convert.ToInt32(Split0[1]);
                            float winkRais0 = currVeh.Door((GTA.VehicleDoor)doorn).Angle;
                            string lightsAngle = Split0[18];

                            // The raise runs only while the door is below the target, so once it
                            // is there later ticks leave it alone.
                            if (winkRais0 < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                // Starts from the current angle and adds column 17 every 20 ms.
                                // Example: angle 0, step 5, target 30 writes 0, 5, …, 30, and the
                                // test after the write of 30 calls Open() and exits after about
                                // 140 ms.
                                for (float i = 0; currVeh.Door((GTA.VehicleDoor)doorn).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture); i++)
                                {

                                    Wait(20);
                                    keepRais = winkRais0;
                                    currVeh.Door((GTA.VehicleDoor)doorn).Angle = winkRais0;
                                    winkRais0 += float.Parse(Split0[17], CultureInfo.InvariantCulture);

                                    if (currVeh.Door((GTA.VehicleDoor)doorn).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        currVeh.Door((GTA.VehicleDoor)doorn).Open();
                                        break;
                                    }
                                    // Stops on the accumulated angle, not on the counter, so a
                                    // step that never lets the door reach the target still ends
                                    // once 250 is passed.
                                    if (winkRais0 >= 250)
                                    {
                                        currVeh.Door((GTA.VehicleDoor)doorn).Open();
                                        break;
                                    }
                                }
                            }

                        }
                        else
                        {
                            if (Split0[9] == "1")
                            {
                                Game.DisplayText("LICHT: AUS ");
                            }
                            // Lowering subtracts column 17 from the current angle each step and
                            // stops once the door no longer reports open, or after 250 steps,
                            // calling Close() in either case.
                            int doorn = Convert.ToInt32(Split0[1]);
                            float winkRais = currVeh.Door((GTA.VehicleDoor)doorn).Angle;


                            // The loop runs again on every tick with the lights off, but it is
                            // skipped at once when the angle is already 0 or below.
                            for (float i = 0; currVeh.Door((GTA.VehicleDoor)doorn).Angle > 0; i++)
                            {
                                Wait(20);
                                currVeh.Door((GTA.VehicleDoor)doorn).Angle = winkRais;
                                winkRais -= float.Parse(Split0[17], CultureInfo.InvariantCulture);
                                if (!currVeh.Door((GTA.VehicleDoor)doorn).isOpen)
                                {
                                    currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                    break;
                                }
                                if (i >= 250)
                                {
                                    currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                    break;
                                }
                            }
                        }
                    }
                }
            }


        }


        /// <summary>
        /// Samples the backward game key each tick and mirrors it into itBreaks and brakePressed.
        /// It does this only when the current vehicle has a column-10 line, so vehicles without one
        /// keep whatever flags were last set.
        /// </summary>
        void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle currVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(currVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Split0 = vehLine.Split(',');
                    if (Game.isGameKeyPressed(GameKey.MoveBackward))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (Split0[9] == "1")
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
        /// Clears both brake flags when the event's key name is "Down", and shows the new state if
        /// column 9 is "1".
        /// </summary>
        void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
        {

            if (Player.Character.isInVehicle())
            {
                Vehicle currVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(currVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
                    string[] Split0 = vehLine.Split(',');

                    if (e.Key.ToString().Trim() == "Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (Split0[9] == "1")
                        {
                            Game.DisplayText("Bremse: " + brakePressed);
                        }

                    }

                }
            }
        }



        /// <summary>
        /// NumPad0 and NumPad2 switch bOn, NumPad8 shows details of the current vehicle, and
        /// NumPad1 does nothing.
        /// </summary>
        void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
        {



            switch (e.Key)
            {
                case Keys.NumPad0:
                    bOn = "Auto";
                    Game.DisplayText("EPM: AUTO", 15000);
                    if (Player.Character.isInVehicle())
                    {
                        Vehicle currVeh = Player.Character.CurrentVehicle;
                        // Chained assignment: state receives the line too, but it is replaced by
                        // the mode before it is displayed.
                        string state = vehLine = ReadSettings(currVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");

                        if (vehLine != "NADA")
                        {

                            string[] Split0 = vehLine.Split(',');
                            // The debug text shows speed, mode and the column-10 line with a space
                            // after each comma, so the columns are easier to read on screen.
                            if (Split0[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + currVeh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }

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
                        Vehicle currVeh = Player.Character.CurrentVehicle;
                        // NumPad8 uses the column-10 line as well, so a vehicle with only door
                        // lines falls to the else branch below and shows just its hash.
                        string state = vehLine = ReadSettings(currVeh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");

                        if (vehLine != "NADA")
                        {

                            string[] Split0 = vehLine.Split(',');
                            if (Split0[9] == "1")
                            {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + currVeh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                // Shows the model hash for 15 s, the value that column 0 of an ini
                                // line has to equal for this vehicle.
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



            } //end switch

        } //end chopshop key_down




        /// <summary>
        /// Opens on the key named in column 4, or on column 5 when column 14 is "1", and closes on
        /// column 5 when the vehicle is at or below column 2. With column 14 set, one press opens,
        /// waits column 15 seconds, then closes, all within this call.
        /// </summary>
        void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle currVeh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(currVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {

                    string[] Split0 = vehLine.Split(',');


                    // Column 8 must be "0" or "2" for keys to act, and column 6 must be "1".
                    if ((Split0[8] == "0" || Split0[8] == "2") && Split0[6] == "1")
                    {
                        // Non-short-circuit | and & evaluate both sides, so every column index
                        // used here must exist even when the left side already decides.
                        if (bOn == "Manual" | Split0[19] == "1")
                        {

                            if ((e.Key.ToString() == Split0[4]) | (Split0[14] == "1" & e.Key.ToString() == Split0[5]))
                            {
                                int doorn = Convert.ToInt32(Split0[1]);
                                // The stepping starts at one step (column 11), not at the current
                                // angle, so a door that is already partly open is set back to the
                                // first step before it rises again.
                                float winkRais = float.Parse(Split0[11], CultureInfo.InvariantCulture);

                                if (Split0[12] == "1")
                                {
                                    // Steps by column 11 every 20 ms until the game reports the
                                    // door fully open, giving up after 250 steps (about 5 s), and
                                    // finishes with Open() either way.
                                    for (float i = 0; !currVeh.Door((GTA.VehicleDoor)doorn).isFullyOpen; i++)
                                    {

                                        Wait(20);
                                        currVeh.Door((GTA.VehicleDoor)doorn).Angle = winkRais;
                                        winkRais += float.Parse(Split0[11], CultureInfo.InvariantCulture);

                                        if (currVeh.Door((GTA.VehicleDoor)doorn).isFullyOpen)
                                        {
                                            currVeh.Door((GTA.VehicleDoor)doorn).Open();
                                            if (Split0[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        if (i >= 250)
                                        {
                                            currVeh.Door((GTA.VehicleDoor)doorn).Open();
                                            if (Split0[14] == "1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Column 12 other than "1" means no animation: the door snaps
                                    // open.
                                    currVeh.Door((GTA.VehicleDoor)doorn).Open();
                                    if (Split0[14] == "1")
                                    {
                                        bOpen = true;
                                    }
                                }

                            }


                            // Runs right after the open block, so with bOpen just set, the same
                            // key press goes on to close the door.
                            if ((e.Key.ToString() == Split0[5] | bOpen) == true)
                            {
                                door = Convert.ToInt32(Split0[1]);
                                float closeSpeed = float.Parse(Split0[2], CultureInfo.InvariantCulture);

                                // The speed limit only applies to the close key; in the column-14
                                // mode the door closes at any speed.
                                if (currVeh.Speed <= closeSpeed | Split0[14] == "1")
                                {

                                    if (Split0[14] == "1")
                                    {
                                        // Column 15 is whole seconds. Example: "3" waits 3000 ms,
                                        // during which the other handlers do not run.
                                        int delay = int.Parse(Split0[15]) * 1000;
                                        Wait(delay);

                                        
                                    }

                                    if (Split0[12] == "1")
                                    {
                                        // Steps down from the current angle by column 11 for at
                                        // most 151 steps. It closes fully as soon as the angle is
                                        // within one step of zero.
                                        float winkRais = currVeh.Door((GTA.VehicleDoor)door).Angle;

                                        for (float i = 0; i <= 150; i++)
                                        {

                                            Wait(20);

                                            currVeh.Door((GTA.VehicleDoor)door).Angle = winkRais;
                                            winkRais -= float.Parse(Split0[11], CultureInfo.InvariantCulture);
                                            // Example: step 10 and angle 45 writes 45, 35, 25, 15,
                                            // 5; after 5 is written it is ≤ 10, so Close() ends
                                            // the loop.
                                            if (currVeh.Door((GTA.VehicleDoor)door).Angle <= float.Parse(Split0[11], CultureInfo.InvariantCulture))
                                            {
                                                currVeh.Door((GTA.VehicleDoor)door).Close();
                                                if (Split0[14] == "1")
                                                {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        currVeh.Door((GTA.VehicleDoor)door).Close();
                                        if (Split0[14] == "1")
                                        {
                                            bOpen = false;
                                        }
                                    }

                                }
                            }
                        } //end if manual
                    }//end if its a door
                } //end if ini file not empty
            }// end if is in vehicle
        } //end void get keypress


        /// <summary>
        /// In Auto mode, each tick compares speed with column 2 (high) and column 3 (low). It
        /// raises the door above the high speed, pushes the vehicle while braking, and lowers the
        /// door below the high speed or at or under the low speed.
        /// </summary>
        void ChopShopExample_Tick(object sender, EventArgs e)
        {


            if (bOn == "Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    Vehicle currVeh = Player.Character.CurrentVehicle;
                    // Uses the door-5 line (column 1 == doorNumb), not the column-10 line used by
                    // the lights and brake-sampling handlers.
                    vehLine = ReadSettings(currVeh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                    if (vehLine != "NADA")
                    {
                        string[] Split0 = vehLine.Split(',');
                        int doorn = Convert.ToInt32(Split0[1]);
                        float speedHigh = float.Parse(Split0[2], CultureInfo.InvariantCulture);
                        float speedLow = float.Parse(Split0[3], CultureInfo.InvariantCulture);
                        // Column 7 == "1" enables the speed behaviour for this line.
                        if (Split0[7] == "1")
                        {
                            if (currVeh.Speed >= speedHigh)
                            {


                                // Values at or below 0.0001 count as unset and fall back to 200,
                                // which the angle loop below then treats as its target.
                                if (float.Parse(Split0[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = 200.ToString();
                                }
                                else
                                {
                                    oeffnWinkl = Split0[13];
                                }

                                if (float.Parse(Split0[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = 200.ToString();
                                }
                                else
                                {
                                    brakeSpeed = Split0[21];
                                }



                                // Stepping starts from the door's current angle, so on later ticks
                                // at speed the loop enters only if the angle is still at or under
                                // the target.
                                float winkRais0 = currVeh.Door((GTA.VehicleDoor)doorn).Angle;

                                if (Split0[12] == "1")
                                {
                                    // Adds column 11 every 20 ms until the angle reaches
                                    // oeffnWinkl, or calls Open() after 250 steps. keepRais ends
                                    // on the last angle written.
                                    for (float i = 0; currVeh.Door((GTA.VehicleDoor)doorn).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++)
                                    {
                                        Wait(20);
                                        keepRais = winkRais0;
                                        currVeh.Door((GTA.VehicleDoor)doorn).Angle = winkRais0;
                                        winkRais0 += float.Parse(Split0[11], CultureInfo.InvariantCulture);
                                        if (currVeh.Door((GTA.VehicleDoor)doorn).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                        {
                                            break;
                                        }
                                        if (i >= 250)
                                        {
                                            currVeh.Door((GTA.VehicleDoor)doorn).Open();
                                            break;
                                        }
                                    }

                                    // Cleared before the brake test so it is true only on ticks
                                    // when the brake branch actually ran.
                                    brkHelp = false;
                                    // Braking needs itBreaks from PressKeyBrake and column 8 equal
                                    // to "1" or "2".
                                    if (itBreaks && (Split0[8] == "1" || Split0[8] == "2"))
                                    {

                                        float brakeAngle = currVeh.Door((GTA.VehicleDoor)doorn).Angle;
                                        // Raises the door further by brakeSpeed per step until the
                                        // game reports it fully open, the angle passes 359, or 250
                                        // steps have run.
                                        for (float i = 0; currVeh.Door((GTA.VehicleDoor)doorn).Angle <= 359; i++)
                                        {
                                            Wait(20);
                                            currVeh.Door((GTA.VehicleDoor)doorn).Angle = brakeAngle;
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (currVeh.Door((GTA.VehicleDoor)doorn).isFullyOpen)
                                            {
                                                break;
                                            }
                                            if (i >= 250)
                                            {
                                                currVeh.Door((GTA.VehicleDoor)doorn).Open();

                                                break;
                                            }
                                        }

                                        // Column 20 is applied along the vehicle's own Y axis; its
                                        // sign decides whether it pushes forward or backward.
                                        float brakeForce = float.Parse(Split0[20], CultureInfo.InvariantCulture);
                                        Vector3 force = new Vector3(0f, brakeForce, 0f);
                                        currVeh.ApplyForceRelative(force);
                                        brkHelp = true;
                                        winkRais0 = 0;
                                    }
                                    else
                                    {
                                        // After a braking tick, the door is first stepped down at
                                        // brakeSpeed until it no longer reports open, and only
                                        // then set back to keepRais below.
                                        if (brkHelp)
                                        {
                                            float closeAngle = currVeh.Door((GTA.VehicleDoor)doorn).Angle;
                                            for (float i = 0; currVeh.Door((GTA.VehicleDoor)doorn).Angle > 0; i++)
                                            {
                                                Wait(20);
                                                currVeh.Door((GTA.VehicleDoor)doorn).Angle = closeAngle;
                                                closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!currVeh.Door((GTA.VehicleDoor)doorn).isOpen)
                                                {
                                                    break;
                                                }
                                                if (i >= 250)
                                                {
                                                    currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                                    break;
                                                }

                                            }
                                            brkHelp = false;
                                        }


                                        // Restores the angle of the normal opening each tick,
                                        // undoing any extra brake angle.
                                        currVeh.Door((GTA.VehicleDoor)doorn).Angle = keepRais;
                                    }

                                }
                                else
                                {
                                    // Without stepping (column 12 not "1") the door is just opened
                                    // on every tick above the high speed.
                                    currVeh.Door((GTA.VehicleDoor)doorn).Open();
                                }
                            }
                            else
                            {

                                // Below the high speed, modes "1" and "2" close by brakeSpeed.
                                // That value is the one resolved on the last tick above the high
                                // speed, or the "200" default if there was none.
                                if ((Split0[8] == "1") || (Split0[8] == "2"))
                                {
                                    float winkRais1 = currVeh.Door((GTA.VehicleDoor)doorn).Angle;
                                    for (float i = 0; currVeh.Door((GTA.VehicleDoor)doorn).Angle > 0; i++)
                                    {
                                        Wait(20);

                                        currVeh.Door((GTA.VehicleDoor)doorn).Angle = winkRais1;
                                        // Ends with Close() at angle 0.001 or below, when the door
                                        // no longer reports open, or after 350 steps.
                                        winkRais1 -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (currVeh.Door((GTA.VehicleDoor)doorn).Angle <= 0.001)
                                        {
                                            currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                            break;
                                        }
                                        else
                                        {
                                            if (!currVeh.Door((GTA.VehicleDoor)doorn).isOpen)
                                            {
                                                currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                                break;
                                            }
                                            if (i >= 350)
                                            {
                                                currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                                break;
                                            }
                                        }


                                    }

                                }


                            }
                            // Checked independently of the branch above, so if column 3 is not
                            // below column 2, both the opening and this closing can run on the
                            // same tick.
                            if (currVeh.Speed <= speedLow)
                            {
                                // Modes "0" and "2" with stepping lower by column 11 for up to 351
                                // steps and close once within one step of zero; otherwise the door
                                // snaps shut.
                                if ((Split0[8] == "0" || Split0[8] == "2") && Split0[12] == "1")
                                {
                                    float winkRais1 = currVeh.Door((GTA.VehicleDoor)doorn).Angle;
                                    for (float i = 0; i <= 350; i++)
                                    {
                                        Wait(20);


                                        currVeh.Door((GTA.VehicleDoor)doorn).Angle = winkRais1;
                                        winkRais1 -= float.Parse(Split0[11], CultureInfo.InvariantCulture);
                                        if (currVeh.Door((GTA.VehicleDoor)doorn).Angle <= float.Parse(Split0[11], CultureInfo.InvariantCulture))
                                        {
                                            currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                            break;
                                        }


                                    }
                                }
                                else
                                {
                                    currVeh.Door((GTA.VehicleDoor)doorn).Close();
                                }

                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the ini line by line and returns the first non-comment line whose column 0 equals
        /// key and whose column keyT equals which1, or "NADA" if none matches. keyT 10 always
        /// checks for "1" in column 10.
        /// </summary>
        string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            // Each call opens and reads the file again, so edits to the ini apply on the next
            // lookup.
            lineValue = "no";
            keyValue = "NADA";

            using (FileStream fileStream = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(fileStream))
            {
                bool found = false;
                // The found test after ReadLine is redundant with the break below, but together
                // they stop the scan at the first match, so later lines for the same key are never
                // seen.
                while (((line = reader.ReadLine()) != null) && (!found))
                {
                    // Lines starting with '#' are comments. A line also needs more than keyT
                    // fields so that column keyT exists; shorter lines are skipped rather than
                    // failing.
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        string[] vehData = line.Split(',');
                        
                        string colValue;
                        string verification;
                        // The keyT == 10 branch ignores which1, so callers of the light-linked
                        // lookup can pass any value.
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
                        // A plain string comparison, so "5" and "05", or values with spaces around
                        // them, do not match.
                        if (vehData[0] == key && colValue == verification)
                        {
                            keyValue = line;
                            found = true;
                            // Closing the reader here also closes the stream; the second Close
                            // after the loop and the using blocks' disposal do nothing further.
                            reader.Close();
                            break;
                        }
                        else
                        {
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
