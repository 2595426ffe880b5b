/*
 * Animates one door of the player's current vehicle according to comma-separated rows in
 * ./scripts/moveDoors.ini. A row is chosen by the model hash in its first field, and every "column
 * N" below means the zero-based field index after splitting that row on commas. Each tick and key
 * handler reads the file again through ReadSettings and works on its own split copy of the row, so
 * no parsed row is kept between calls. Handlers share fields: bOn gates the automatic and manual
 * paths, myKeyWatch carries elevator key state to MyKeyWatcher, itBreaks carries the brake key to
 * the automatic tick, and keepRais holds the last angle written by an opening loop. Door movements
 * are loops that set an angle, add or subtract a step and call Wait, each ended by a target angle,
 * a door state or a step counter.
 */
using System;
using System.Globalization;
using System.IO;
using GTA;

namespace EPM_v1_6
{
    /// <summary>
    /// Script subclass whose constructor subscribes every handler; multicast events call them in
    /// subscription order, so the tick handlers share one pass and see each other's field changes.
    /// </summary>
    class EPM4 : Script
    {
        /// <summary>
        /// Holds the row last returned by ReadSettings, or "NADA" when nothing matched; every
        /// handler overwrites it just before use, so it only means something right after that
        /// handler's own lookup.
        /// </summary>
        string vehLine;

        /// <summary>
        /// Door index taken from column 1 in the closing branch of GetKeypress; the locals named
        /// door in GetSpecialDoors shadow it and leave it unchanged.
        /// </summary>
        public int door;

        /// <summary>
        /// keyValue is the result ReadSettings builds and returns; line holds the text line
        /// currently being scanned by both ReadSettings and ReadConfig.
        /// </summary>
        public string keyValue, lineValue, line;

        /// <summary>
        /// Angle written in the latest step of an opening loop (propeller, lights or automatic
        /// mode); the automatic tick sets the door back to it when no brake sweep runs, so it may
        /// carry a value left by a different handler.
        /// </summary>
        public float keepRais;

        /// <summary>
        /// oeffnWinkl is a target angle as text: column 25 in the propeller loop, and column 13 (or
        /// "200" when that is 0.0001 or less) in automatic mode. brakeSpeed is the per-step change
        /// for the brake sweep and the low-speed close; it starts as "200" and takes column 21 only
        /// once the automatic tick has reached the opening speed.
        /// </summary>
        public string oeffnWinkl, brakeSpeed = "200", keyHash, keyAut, keyMan;

        /// <summary>
        /// Set after a manual opening when column 14 is "1"; it makes the closing branch of the
        /// same GetKeypress call run, and a completed close clears it again.
        /// </summary>
        bool bOpen = false;

        /// <summary>
        /// Mode text: exactly "Auto" enables ChopShopExample_Tick, and "Manual" lets GetKeypress
        /// act even when column 19 is not "1".
        /// </summary>
        public string bOn = "Auto";

        /// <summary>
        /// itBreaks and brakePressed follow the SelectWeapon game key each time PressKeyBrake runs;
        /// brkHelp records that the brake sweep opened the door, so the next non-braking automatic
        /// pass closes it once before clearing it.
        /// </summary>
        public bool itBreaks = false, brakePressed = false, brkHelp = false;

        /// <summary>
        /// Every lookup with keyT 1 compares column 1 with this value as text, so only rows whose
        /// column 1 is exactly "4" are found by those handlers; a row with "04" would not match.
        /// </summary>
        public int doorNumb = 4;

        /// <summary>
        /// Elevator key state: 0 before any press, 1 after the column 4 key goes down, 2 after the
        /// column 5 key goes down, 3 after either is released; MyKeyWatcher reads it on each tick.
        /// </summary>
        public int myKeyWatch = 0;

        public bool downForce = false;

	    /// <summary>
	    /// True while the current vehicle's matched row has column 23 set to "3", false for other
	    /// matched rows; it keeps its value when no row matches.
	    /// </summary>
	    public bool propS = false;

        /// <summary>
        /// Tick handlers run in the order added: lights, propeller, automatic, brake, down force,
        /// special doors, elevator watcher. Since PressKeyBrake runs after ChopShopExample_Tick,
        /// the automatic tick acts on the brake state from the previous tick. On key events
        /// ChopShopExample_KeyDown runs before GetKeypress, so a mode change is already visible to
        /// GetKeypress for the same key.
        /// </summary>
        public EPM4()
        {
            Tick += GetLightsOnOff_Tick;
            Tick += PlanePropeller_Tick;
            Tick += ChopShopExample_Tick;
            Tick += PressKeyBrake;
            Tick += PressDown;

            KeyDown += PlaneTrigger_KeyDown;
            KeyUp += PlaneTrigger_KeyUp;

            KeyDown += PlaneElevatorTrigger_KeyDown;
            KeyUp += PlaneElevatorTrigger_KeyUp;

            KeyDown += ChopShopExample_KeyDown;
            KeyDown += GetKeypress;
            Tick += GetSpecialDoors;
            Tick += MyKeyWatcher;

            //Wandle Key-Code in String
            keyHash = ReadConfig(1, "./scripts/moveDoors.conf");
            // Entries 2 and 3 of the conf give the Auto and Manual keys, and entry 1 the key that
            // shows the model hash; ReadConfig opens the conf with FileMode.Open, so the
            // constructor throws if it is missing.
            keyAut = ReadConfig(2, "./scripts/moveDoors.conf");
            keyMan = ReadConfig(3, "./scripts/moveDoors.conf");
        }
        
        //------------------------ Funktionen------------------------

        private void PlanePropeller_Tick(object sender, EventArgs e)
        {
            // For rows whose column 23 is "3", the door snaps to 0.01 and climbs by column 11 per
            // step until it reaches column 25, or until the step counter passes column 2, when it
            // snaps back to 0.01. Example: column 11 "0.2", column 25 "1.0" and column 2 "3" write
            // 0.3, 0.5, 0.7 and 0.9; the counter is 3.1 on the fourth check and the door returns
            // to 0.01, assuming each angle reads back as written.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                // The model hash as decimal text must equal column 0, and keyT 1 with doorNumb
                // limits the match to rows whose column 1 is "4".
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    int doorN = Convert.ToInt32(vehCodes[1]);
                    if (vehCodes[23] == @"3")
                    {
						propS = true;
                        oeffnWinkl = vehCodes[25];
                        // Starting at 0.01 instead of the current angle means the sweep restarts
                        // from nearly closed on every tick.
                        veh.Door((VehicleDoor) doorN).Angle = 0.01f;

                        var doorWert = 0.1f;
                        var rund = 0.1f;
                        while (veh.Door((VehicleDoor) doorN).Angle <= Single.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                        {
                            // The one-millisecond wait yields between steps; this tick handler
                            // does not return until the loop ends.
                            Wait(1);
                            keepRais = doorWert;
                            doorWert += Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                            veh.Door((VehicleDoor) doorN).Angle = doorWert;

                            if (veh.Door((VehicleDoor) doorN).Angle >= Single.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                break;

                            // rund starts at 0.1 and grows by 1, so column 2 is compared against
                            // 0.1, 1.1, 2.1 and so on.
                            if (rund >= Single.Parse(vehCodes[2], CultureInfo.InvariantCulture))
                            {
                                veh.Door((VehicleDoor) doorN).Angle = 0.01f;
                                break;
                            }
                            rund++;
                        }
                    } else
					{
						propS = false;
					}
                }
            }
        }

        /// <summary>
        /// Applies a force along the vehicle's own z axis, sized by column 24, when columns 6 and 7
        /// are both "1", column 24 is not "0", the column 1 door is open past 0.01 and the speed is
        /// at least 2. Example: column 24 "-5" gives the vector (0, 0, -5) on every tick that meets
        /// those conditions.
        /// </summary>
        private void PressDown(object sender, EventArgs e)
        {
            // Interval sets the pause between this script's ticks, so assigning it here governs
            // every tick handler registered in the constructor.
            Interval = 10;
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (vehCodes[6] == "1" && vehCodes[7] == "1")
                    {
                        if (vehCodes[24] != "0")
                        {
                            int doorN = Convert.ToInt32(vehCodes[1]);
                            // Returning here skips the force whenever the door is at or below
                            // 0.01, which includes the propeller's start angle.
                            if (veh.Door((VehicleDoor) doorN).Angle <= 0.01) return;

                            if (veh.Speed >= 2)
                            {
                                var downPush = float.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                                GTA.Vector3 force = new GTA.Vector3(0, 0, downPush);
                                veh.ApplyForceRelative(force);
                            }
                        }
                    }
                }
            }
        }

        //Trigger for independent toggle with key
        private void PlaneTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            // Key-down half of the toggle mode, for rows with column 23 "1" and column 25 "3".
            // Every key press first puts the door at the column 24 angle. Only the column 4 key
            // then sweeps it up by column 11 per 20 ms step until the game reports it fully open
            // or 250 steps pass, and then calls Close(); without column 12 "1" it closes at once.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;

                //write the Door state to var
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');

                    //if Toggle
                    if (vehCodes[23] == @"1" & vehCodes[25] == @"3")
                    {
                        if (Convert.ToInt32(vehCodes[1]) == Convert.ToInt32(doorNumb.ToString()))
                        {
                            int doorId = Convert.ToInt32(vehCodes[1]);
                            // This reset runs for any key, so an unrelated key press also puts the
                            // door back at the column 24 angle.
                            veh.Door((VehicleDoor) doorId).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);

                            if (e.Key.ToString() == vehCodes[4])
                            {
                                var doorWert = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                                if (vehCodes[12] == @"1")
                                {
                                    var rund = 0f;
                                    // At 20 ms per step, the 250-step cap lets the sweep run at
                                    // least five seconds before Close() is forced.
                                    while (!veh.Door((VehicleDoor) doorId).isFullyOpen)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor) doorId).Angle = doorWert;
                                        doorWert += Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor) doorId).isFullyOpen)
                                        {
                                            veh.Door((VehicleDoor) doorId).Close();
                                            break;
                                        }
                                        if (rund >= 250f)
                                        {
                                            veh.Door((VehicleDoor) doorId).Close();
                                            break;
                                        }
                                        rund++;
                                    }
                                } else
                                    veh.Door((VehicleDoor) doorId).Close();
                            }
                            else
                            {
                                veh.Door((VehicleDoor) doorId).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }

        //Trigger for independent toggle with key (key release)
        private void PlaneTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            // Key-up half for rows with column 23 "1" (column 25 is not checked here): the door
            // goes back to the column 24 angle. Releasing the column 4 key with column 12 "1"
            // steps it down by column 11 while it is above that angle, for at most 250 steps.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (vehCodes[23] == @"1")
                    {
                        if (Convert.ToInt32(vehCodes[1]) == Convert.ToInt32(doorNumb.ToString()))
                        {
                            int doorId = Convert.ToInt32(vehCodes[1]);
                            veh.Door((VehicleDoor) doorId).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);

                            //schalter Verfahrt Tuer: 
                            if (e.Key.ToString() == vehCodes[4])
                            {
                                var doorWert = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                                if (vehCodes[12] == @"1")
                                {
                                    var rund = 0f;
                                    while (veh.Door((VehicleDoor) doorId).Angle > Single.Parse(vehCodes[24], CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor) doorId).Angle = doorWert;
                                        doorWert -= Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                                        if (rund >= 250f)
                                        {
                                            veh.Door((VehicleDoor) doorId).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                                            break;
                                        }
                                        rund++;
                                    }
                                } else
                                    veh.Door((VehicleDoor) doorId).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                veh.Door((VehicleDoor) doorId).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }

        //Trigger for elevator (key down)
        private void PlaneElevatorTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            // Elevator mode, for rows with column 23 "2": each key press sets the door to the
            // column 24 angle and records in myKeyWatch which key went down. The movement itself
            // happens in MyKeyWatcher on the following ticks.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (vehCodes[23] == @"2")
                    {
                        int doorN = Convert.ToInt32(vehCodes[1]);
                        if (Convert.ToInt32(vehCodes[1]) == Convert.ToInt32(doorNumb.ToString()))
                        {
                            veh.Door((VehicleDoor) doorN).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                            if (e.Key.ToString() == vehCodes[4])
                            {
                                myKeyWatch = 1;
                            }
                            else if (e.Key.ToString() == vehCodes[5])
                            {
                                myKeyWatch = 2;
                            }
                            else
                            {
                                // Any key other than the columns 4 and 5 keys closes the door
                                // while an elevator row is active.
                                veh.Door((VehicleDoor) doorN).Close();
                            }
                        }
                    }
                }
            }
        }

        //Trigger for elevator (key up)
        private void PlaneElevatorTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing either elevator key sets myKeyWatch to 3, which makes MyKeyWatcher hold
            // the door at the column 24 angle; other keys leave the state as it was.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (vehCodes[23] == @"2")
                    {
                        if (Convert.ToInt32(vehCodes[1]) == Convert.ToInt32(doorNumb.ToString()))
                        {
                            if (e.Key.ToString() == vehCodes[4])
                            {
                                myKeyWatch = 3;
                            }
                            if (e.Key.ToString() == vehCodes[5])
                            {
                                myKeyWatch = 3;
                            }
                        }
                    }
                }
            }
        }

        //Key Press Watcher, elevator
        private void MyKeyWatcher(object sender, EventArgs e)
        {
            // Acts on myKeyWatch for elevator rows each tick: 0 and 3 hold the door at column 24;
            // 1 steps it open by column 11 from its current angle until the game reports it fully
            // open or 250 steps pass; 2 steps it shut by column 11 until it no longer counts as
            // open. myKeyWatch keeps its value until a key is released, so the sweep starts again
            // on every tick while a key is held.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (vehCodes[23] == @"2")
                    {
                        if (Convert.ToInt32(vehCodes[1]) == Convert.ToInt32(doorNumb.ToString()))
                        {
                            int doorN = Convert.ToInt32(vehCodes[1]);
                            if (myKeyWatch == 0 | myKeyWatch == 3)
                            {
                                veh.Door((VehicleDoor) doorN).Angle = Single.Parse(vehCodes[24], CultureInfo.InvariantCulture);
                            }
                            if (myKeyWatch == 1)
                            {
                                // Without column 12 "1", state 1 opens the door in one call; state
                                // 2 has no such shortcut and uses the stepped loop in either case.
                                if (vehCodes[12] == @"1")
                                {
                                    var oeffnWert = veh.Door((VehicleDoor) doorN).Angle;
                                    var rund = 0f;
                                    // 300 on the current angle is the only angle bound here; the
                                    // exits inside the loop normally end it first.
                                    while (veh.Door((VehicleDoor) doorN).Angle <= 300f)
                                    {
                                        Wait(20);
                                        oeffnWert += Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor) doorN).isFullyOpen)
                                        {
                                            veh.Door((VehicleDoor) doorN).Open();
                                            break;
                                        }
                                        if (rund >= 250f)
                                        {
                                            veh.Door((VehicleDoor) doorN).Open();
                                            break;
                                        }
                                        veh.Door((VehicleDoor) doorN).Angle = oeffnWert;

                                        rund++;
                                    }
                                } else
                                    veh.Door((VehicleDoor) doorN).Open();
                            }
                            if (myKeyWatch == 2)
                            {
                                var closeAngle = veh.Door((VehicleDoor) doorN).Angle;

                                var rund = 0f;
                                while (veh.Door((VehicleDoor) doorN).Angle <= 300)
                                {
                                    Wait(20);
                                    closeAngle -= Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                                    // Stops as soon as the game no longer reports the door as
                                    // open, then Close() settles it.
                                    if (!veh.Door((VehicleDoor) doorN).isOpen)
                                    {
                                        veh.Door((VehicleDoor) doorN).Close();
                                        break;
                                    }
                                    if (rund >= 250f)
                                    {
                                        veh.Door((VehicleDoor) doorN).Close();
                                        break;
                                    }
                                    veh.Door((VehicleDoor) doorN).Angle = closeAngle;

                                    rund++;
                                }
                            }
                        }
                    }
                }
            }
        }

        //Special Doors
        private void GetSpecialDoors(object sender, EventArgs e)
        {
            //Wenn der Spieler einsteigt
            if (Player.Character.isGettingIntoAVehicle)
            {
                // For rows with column 22 "1", the door named in column 2 copies the angle of the
                // door named in column 1, once while the player is getting in and again on every
                // tick while inside. Column 2 is also the field the automatic tick reads as the
                // opening speed, so in such a row one value serves both purposes.
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (vehCodes[22] == @"1")
                    {
                        // These locals shadow the door field, which stays as GetKeypress left it.
                        int door = Convert.ToInt32(vehCodes[1]);
                        int door2 = Convert.ToInt32(vehCodes[2]);
                        veh.Door((VehicleDoor) door2).Angle = veh.Door((VehicleDoor) door).Angle;
                    }
                }
            }
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    // Both indices are parsed before the column 22 check, so column 2 must be an
                    // integer for every matched row, including rows that don't mirror a door.
                    int door = Convert.ToInt32(vehCodes[1]);
                    int door2 = Convert.ToInt32(vehCodes[2]);
                    if (vehCodes[22] == @"1")
                    {
                        veh.Door((VehicleDoor) door2).Angle = veh.Door((VehicleDoor) door).Angle;
                    }
                }
            }
        }

        //Lights on/off Trigger
        private void GetLightsOnOff_Tick(object sender, EventArgs e)
        {
            // Follows the headlights for rows whose column 16 is "1". With lights on, the door
            // climbs from its current angle by column 17 per 20 ms step until it reaches column
            // 18, and then Open() is called. With lights off, it steps down by column 17 until the
            // game no longer reports it open, and then Close() is called. Column 9 "1" also prints
            // the light state.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                // keyT 10 ignores doorNumb: ReadSettings substitutes "1" and checks column 10, so
                // this finds the first row for the model with column 10 "1", whichever door its
                // column 1 names.
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (vehCodes[16] == @"1")
                    {
                        if (veh.LightsOn)
                        {
                            if (vehCodes[9] == @"1")
                                GTA.Game.DisplayText(@"LICHT: AN ");

                            int doorN = Convert.ToInt32(vehCodes[1]);
                            float doorAngle = veh.Door((VehicleDoor) doorN).Angle;
                            string lightsAngle = vehCodes[18];

                            // Example: angle 0, column 18 "1.0" and column 17 "0.25" write 0,
                            // 0.25, 0.5, 0.75 and 1.0 in five steps; the fifth write reaches
                            // column 18 and Open() is called.
                            if (doorAngle < Single.Parse(lightsAngle, CultureInfo.InvariantCulture))
                            {
                                var rund = 0f;
                                while (veh.Door((VehicleDoor) doorN).Angle <= Single.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                {
                                    Wait(20);
                                    keepRais = doorAngle;
                                    veh.Door((VehicleDoor) doorN).Angle = doorAngle;
                                    doorAngle += Single.Parse(vehCodes[17], CultureInfo.InvariantCulture);
                                    if (veh.Door((VehicleDoor) doorN).Angle >= Single.Parse(lightsAngle, CultureInfo.InvariantCulture))
                                    {
                                        veh.Door((VehicleDoor) doorN).Open();
                                        break;
                                    }
                                    // This cap tests the next angle, not the step counter, so it
                                    // only ends the loop when that angle would be 250 or more.
                                    if (doorAngle >= 250f)
                                    {
                                        veh.Door((VehicleDoor) doorN).Open();
                                        break;
                                    }
                                    rund++;
                                }
                            }
                        }
                        else
                        {
                            if (vehCodes[9] == @"1")
                                GTA.Game.DisplayText(@"LICHT: AUS ");

                            int doorN = Convert.ToInt32(vehCodes[1]);

                            var closeAngle = veh.Door((VehicleDoor) doorN).Angle;
                            var rund = 0f;

                            // When the door is already at 0 the loop body doesn't run, so nothing
                            // is written on ticks with the lights off and the door shut.
                            while (veh.Door((VehicleDoor) doorN).Angle > 0.000)
                            {
                                Wait(Convert.ToInt32(20));
                                veh.Door((VehicleDoor) doorN).Angle = closeAngle;
                                closeAngle -= Single.Parse(vehCodes[17], CultureInfo.InvariantCulture);
                                if (!veh.Door((VehicleDoor) doorN).isOpen)
                                {
                                    veh.Door((VehicleDoor) doorN).Close();
                                    break;
                                }
                                if (rund >= 250f)
                                {
                                    veh.Door((VehicleDoor) doorN).Close();
                                    break;
                                }
                                rund++;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies the SelectWeapon game key into itBreaks and brakePressed each tick, but only
        /// while the player is in a vehicle with a keyT 10 row; otherwise both flags keep their
        /// last values.
        /// </summary>
        private void PressKeyBrake(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (Game.isGameKeyPressed(GameKey.SelectWeapon))
                    {
                        itBreaks = true;
                        brakePressed = true;
                        if (vehCodes[9] == @"1")
                            GTA.Game.DisplayText(@"Bremse: " + brakePressed);
                    }
                    else
                    {
                        itBreaks = false;
                        brakePressed = false;
                    }
                }
            }
        }

        //K up
        private void ReleaseKeyBrake(object sender, KeyEventArgs e)
        {
            // Clears both brake flags when the key named "Down" is released in a vehicle with a
            // keyT 10 row, and prints the state when column 9 is "1".
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');
                    if (e.Key.ToString().Trim() == @"Down")
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (vehCodes[9] == @"1")
                            GTA.Game.DisplayText(@"Bremse: " + brakePressed);
                    }
                }
            }
        }

        //Change Mode,change key, show milage
        private void ChopShopExample_KeyDown(object sender, KeyEventArgs e)
        {
            // The three tests run in order, so if the conf gives two entries the same key name,
            // the later test wins: keyHash over keyMan over keyAut.
            int keypress = 0;

            if (e.Key.ToString() == keyAut) keypress = 1;
            if (e.Key.ToString() == keyMan) keypress = 2;
            if (e.Key.ToString() == keyHash) keypress = 3;

            switch (keypress)
            {
                case 1:
                    bOn = "Auto";
                    // The mode changes even outside a vehicle; the debug line follows only in a
                    // vehicle whose keyT 10 row has column 9 "1".
                    GTA.Game.DisplayText(@"EPM: AUTO", 15000);

                    if (Player.Character.isInVehicle())
                    {
                        var veh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");

                        string state = vehLine;
                        if (vehLine != @"NADA")
                        {
                            string[] vehCodes = vehLine.Split(',');
                            if (vehCodes[9] == "1")
                            {
                                state = bOn.ToString();
                                GTA.Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;
                case 2:
                    GTA.Game.DisplayText(@"EPM: MANUAL", 15000);
                    bOn = "Manual";
                    break;
                case 3:

                    // Shows the value that ReadSettings compares with column 0, the model hash as
                    // decimal text, so it can be copied into a new row; rows with column 9 "1"
                    // show the full debug line instead.
                    if (Player.Character.isInVehicle())
                    {
                        var veh = Player.Character.CurrentVehicle;
                        vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");

                        string state = vehLine;
                        if (vehLine != @"NADA")
                        {
                            string[] vehCodes = vehLine.Split(',');

                            if (vehCodes[9] == "1")
                            {
                                state = bOn.ToString();
                                GTA.Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ");
                            }
                            else
                            {
                                GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                            }
                        }
                        else
                        {
                            GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
                        }
                    }
                    break;
            }
        }

        //manual open the door
        private void GetKeypress(object sender, KeyEventArgs e)
        {
            // Manual opening for rows with column 6 "1" and column 8 "0" or "2", active in Manual
            // mode or when column 19 is "1". A matching key first runs the opening sweep; the
            // closing sweep then runs on the column 5 key or whenever bOpen is set. With column 14
            // "1", one press therefore opens the door, waits column 15 seconds and closes it, all
            // inside this handler.
            if (Player.Character.isInVehicle())
            {
                var veh = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != @"NADA")
                {
                    string[] vehCodes = vehLine.Split(',');

                    //if auto or manual opening is allowed:
                    if ((vehCodes[8] == @"0" | vehCodes[8] == @"2") & vehCodes[6] == @"1")
                    {
                        //MANUAL open the door
                        if (bOn == @"Manual" | vehCodes[19] == @"1")
                        {
                            //if up key are pressed
                            if ((e.Key.ToString()) == (vehCodes[4]) | (vehCodes[14] == @"1") & ((e.Key.ToString()) == (vehCodes[5])))
                            {
                                // & binds tighter than |, so the test reads: key is column 4, or
                                // (column 14 is "1" and key is column 5); without column 14 "1"
                                // the column 5 key skips opening.
                                int doorN = Convert.ToInt32(vehCodes[1]);
                                // The sweep starts at the step size itself, not the current angle,
                                // so with column 11 "0.1" the first angles written are 0.1, 0.2
                                // and 0.3, wherever the door was before.
                                var doorWert = Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                                if (vehCodes[12] == @"1")
                                {
                                    var rund = 0f;
                                    while (!veh.Door((VehicleDoor) doorN).isFullyOpen)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor) doorN).Angle = doorWert;
                                        doorWert += Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor) doorN).isFullyOpen)
                                        {
                                            veh.Door((VehicleDoor) doorN).Open();
                                            if (vehCodes[14] == @"1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        if (rund >= 250f)
                                        {
                                            veh.Door((VehicleDoor) doorN).Open();
                                            if (vehCodes[14] == @"1")
                                            {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        rund++;
                                    }
                                } else
                                {
                                    veh.Door((VehicleDoor) doorN).Open();
                                    if (vehCodes[14] == @"1") {
                                        bOpen = true;
                                    }
                                }
                            }

                            //if down key are pressed
                            if (((e.Key.ToString()) == (vehCodes[5])) | bOpen)
                            {
                                door = Convert.ToInt32(vehCodes[1]);

                                //Close All is on:
                                if (vehCodes[14] == @"1")
                                {
                                    // int.Parse uses the current culture, so column 15 must be a
                                    // whole number of seconds; "3" gives Wait(3000), and this
                                    // handler does not return during that pause.
                                    int delay = int.Parse(vehCodes[15]) * 1000;
                                    Wait(delay);
                                }

                                if (vehCodes[12] == @"1")
                                {
                                    float closeAngle = veh.Door((VehicleDoor) door).Angle;

                                    var rund = 0f;
                                    // The closing loop runs at most 151 steps and calls Close()
                                    // once the angle is at or below one step; if the counter runs
                                    // out first, the door stays at its last angle and bOpen stays
                                    // set.
                                    while (rund <= 150f)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor) door).Angle = closeAngle;
                                        closeAngle -= (Single.Parse(vehCodes[11], CultureInfo.InvariantCulture));
                                        if (veh.Door((VehicleDoor) door).Angle <= Single.Parse(vehCodes[11], CultureInfo.InvariantCulture))
                                        {
                                            veh.Door((VehicleDoor) door).Close();
                                            if (vehCodes[14] == @"1")
                                            {
                                                bOpen = false;
                                            }
                                            break;
                                        }
                                        rund++;
                                    }
                                } else
                                {
                                    veh.Door((VehicleDoor) door).Close();
                                    if (vehCodes[14] == @"1")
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

        //AUTOMATIC Mode
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            // Above the column 2 speed, the door opens toward column 13 (or 200), with a brake
            // sweep while the brake key is held. Below column 2, rows with column 8 "1" or "2"
            // step it shut. At or below column 3, it is closed in steps or at once. Both closing
            // branches can run in the same tick when the speed is below column 2 and not above
            // column 3.
            if (bOn == @"Auto")
            {
                if (Player.Character.isInVehicle())
                {
                    var veh = Player.Character.CurrentVehicle;
                    vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                    if (vehLine != @"NADA")
                    {
                        string[] vehCodes = vehLine.Split(',');
                        int doorN = Convert.ToInt32(vehCodes[1]);
                        float oeffnSpeed = Single.Parse(vehCodes[2], CultureInfo.InvariantCulture);
                        float tuerSpeed = Single.Parse(vehCodes[3], CultureInfo.InvariantCulture);
                        if (vehCodes[7] == "1")
                        {
                            if (veh.Speed >= oeffnSpeed)
                            {
                                // Example: column 13 "0" gives the target "200", and column 13
                                // "45" gives "45"; column 21 falls back to "200" in the same way.
                                if (Single.Parse(vehCodes[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    oeffnWinkl = (200f).ToString();
                                } else
                                {
                                    oeffnWinkl = vehCodes[13];
                                }

                                if (Single.Parse(vehCodes[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = (200).ToString();
                                } else
                                {
                                    brakeSpeed = vehCodes[21];
                                }

                                //Tuer oeffnet Wert
                                var oeffnWert = veh.Door((VehicleDoor) doorN).Angle;

                                // Without column 12 "1", the door is opened in one call and
                                // neither the brake sweep nor the keepRais restore runs.
                                if (vehCodes[12] == @"1")
                                {
                                    var rund = 0f;
                                    // If the door is already past the target, the loop is skipped
                                    // and keepRais keeps whatever an earlier pass or another
                                    // handler wrote.
                                    while (veh.Door((VehicleDoor) doorN).Angle <= Single.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                    {
                                        Wait(20);
                                        keepRais = oeffnWert;
                                        veh.Door((VehicleDoor) doorN).Angle = oeffnWert;
                                        oeffnWert += Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor) doorN).Angle >= Single.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
                                            break;

                                        if (rund >= 250f)
                                        {
                                            veh.Door((VehicleDoor) doorN).Open();
                                            break;
                                        }

                                        rund++;
                                    }

                                    brkHelp = false;
                                    // && binds looser than |, so this reads itBreaks && (column 8
                                    // is "1" or "2").
                                    if (itBreaks && vehCodes[8] == @"1" | vehCodes[8] == @"2")
                                    {
                                        var brakeAngle = veh.Door((VehicleDoor) doorN).Angle;

                                        var rund2 = 0f;
                                        // The angle grows by brakeSpeed per 20 ms step until the
                                        // game reports the door fully open, 359 is passed or 250
                                        // steps run. A force of column 20 along the vehicle's own
                                        // y axis is then applied once for this tick.
                                        while (veh.Door((VehicleDoor) doorN).Angle <= 359f)
                                        {
                                            Wait(20);
                                            veh.Door((VehicleDoor) doorN).Angle = brakeAngle;
                                            brakeAngle += Single.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                            if (veh.Door((VehicleDoor) doorN).isFullyOpen)
                                                break;

                                            if (rund2 >= 250f)
                                            {
                                                veh.Door((VehicleDoor) doorN).Open();
                                                break;
                                            }

                                            rund2++;
                                        }
                                        var brakeForce = Single.Parse(vehCodes[20], CultureInfo.InvariantCulture);
                                        GTA.Vector3 force = new GTA.Vector3(0f, brakeForce, 0f);
                                        veh.ApplyForceRelative(force);
                                        brkHelp = true;
                                        oeffnWert = 0;
                                    }
                                    else
                                    {
                                        // Runs once after braking stops: it steps down by
                                        // brakeSpeed until the door no longer counts as open, then
                                        // clears brkHelp before keepRais is restored below.
                                        if (brkHelp)
                                        {
                                            var closeAngle = veh.Door((VehicleDoor) doorN).Angle;

                                            var rund2 = 0f;
                                            while (veh.Door((VehicleDoor) doorN).Angle > 0f)
                                            {
                                                Wait(20);
                                                veh.Door((VehicleDoor) doorN).Angle = closeAngle;
                                                closeAngle -= Single.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!veh.Door((VehicleDoor) doorN).isOpen)
                                                {
                                                    break;
                                                }
                                                if (rund2 >= 250f)
                                                {
                                                    veh.Door((VehicleDoor) doorN).Close();
                                                    break;
                                                }
                                                rund2++;
                                            }
                                            brkHelp = false;
                                        }
                                        // Puts back the angle from the last opening step, so after
                                        // a brake sweep the door returns to its cruising angle.
                                        veh.Door((VehicleDoor) doorN).Angle = keepRais;
                                    }
                                }
                                else
                                {
                                    veh.Door((VehicleDoor) doorN).Open();
                                }
                            }
                            else
                            {
                                //door close if low speed
                                if (vehCodes[8] == @"1" | vehCodes[8] == @"2")
                                {
                                    // Uses brakeSpeed, which is still "200" until a tick has
                                    // reached the opening speed, so before that the first step
                                    // lowers the angle by 200.
                                    var closeAngle = veh.Door((VehicleDoor) doorN).Angle;

                                    var rund2 = 0f;
                                    while (veh.Door((VehicleDoor) doorN).Angle > 0f)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor) doorN).Angle = closeAngle;
                                        closeAngle -= Single.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        // Three exits: the angle is at or below 0.001, the door no
                                        // longer counts as open, or 350 steps have passed; each
                                        // ends with Close().
                                        if (veh.Door((VehicleDoor) doorN).Angle <= 0.001)
                                        {
                                            veh.Door((VehicleDoor) doorN).Close();
                                            break;
                                        }
                                        if (!veh.Door((VehicleDoor) doorN).isOpen)
                                        {
                                            veh.Door((VehicleDoor) doorN).Close();
                                            break;
                                        }
                                        if (rund2 >= 350f)
                                        {
                                            veh.Door((VehicleDoor) doorN).Close();
                                            break;
                                        }
                                        rund2++;
                                    }
                                }
                            }

                            // At or below column 3, rows with column 8 "0" or "2" and column 12
                            // "1" step shut by column 11 until the angle is at most one step, for
                            // up to 351 steps; every other row is closed in one call.
                            if (veh.Speed <= tuerSpeed)
                            {

                                //door close
                                if ((vehCodes[8] == @"0" | vehCodes[8] == @"2") && vehCodes[12] == @"1")
                                {
                                    var closeAngle = veh.Door((VehicleDoor) doorN).Angle;

                                    var rund2 = 0f;
                                    while (rund2 <= 350f)
                                    {
                                        Wait(20);
                                        veh.Door((VehicleDoor) doorN).Angle = closeAngle;
                                        closeAngle -= Single.Parse(vehCodes[11], CultureInfo.InvariantCulture);

                                        if (veh.Door((VehicleDoor) doorN).Angle <= Single.Parse(vehCodes[11], CultureInfo.InvariantCulture))
                                        {
                                            veh.Door((VehicleDoor) doorN).Close();
                                            break;
                                        }
                                        rund2++;
                                    }
                                } else
                                    veh.Door((VehicleDoor) doorN).Close();

                            } //tuerSpeed Ende
                        }
                    }
                }
            }
        }

        //Read Settings from INI
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            // Scans the file from the top for the first line that doesn't start with "#", has more
            // than keyT fields, has key in column 0 and has which1 in column keyT. It returns that
            // whole line, or "NADA" when none matches. Example: key "123", keyT 1 and which1 "4"
            // match the line "123,4,30,5". Callers index up to column 25, so matched rows need 26
            // fields, and FileMode.Open requires the file to exist.
            lineValue = "no";
            keyValue = "NADA";
            using (FileStream stream = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    bool found = false;
                    while ((line = reader.ReadLine()) != null && !found)
                    {
                        if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                        {
                            string[] vehData = line.Split(',');
                            string colValue;
                            if (keyT == 10)
                            {
                                colValue = vehData[10];
                                // Overriding which1 makes every keyT 10 lookup ignore the caller's
                                // value.
                                which1 = "1";
                            }
                            else
                            {
                                colValue = vehData[keyT];
                            }
                            if (vehData[0] == key && colValue == which1)
                            {
                                keyValue = line;
                                found = true;
                                reader.Close();
                                break;
                            }
                            // Resetting after each non-matching line keeps "NADA" as the result
                            // unless a later line matches.
                            keyValue = "NADA";
                            found = false;
                        }
                    }
                    reader.Close();
                }
                return keyValue;
            }
        }

        public string ReadConfig(int keyT, string iniFilePath)
        {
            // Returns the text between the first and second colon of the first line that begins
            // with keyT and a colon: for keyT 2, the line "2:F7" gives "F7". If no line matches,
            // the result is "".
            String configValue = "";

            using (FileStream stream = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    bool found = false;
                    while ((line = reader.ReadLine()) != null && !found)
                    {
                        // The colon keeps keys whole: keyT 1 looks for "1:", so a line "12:X" is
                        // not taken for it.
                        if (line.StartsWith(keyT + ":"))
                        {
                            string[] configLine = line.Split(':');

                            reader.Close();

                            configValue = configLine[1];
                            found = true;
                            break;
                        }
                    }
                    reader.Close();
                }
            }
            return configValue;
        }
    }
}
