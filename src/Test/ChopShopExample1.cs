/*
 * Moves one configured door of the player's current vehicle according to rows in
 * ./scripts/moveDoors.ini, each found by the model hash in column 0. Every tick and key press
 * reads the file again through ReadSettings, which returns the first matching comma-separated row
 * or "NADA"; the callers then branch on numbered columns of that row. ChopShopExample_Tick raises
 * the door once speed reaches one threshold and lowers it at or below another, PressKeyBrake
 * records whether the brake key is held so the tick can lift the door further and push the car,
 * and GetKeypress opens and closes the door on configured keys. Fields carry this state between
 * the handlers, and NumPad0 switches the speed-driven mode on and off.
 */
using System;
using System.Globalization;
using System.IO;
using GTA;
using GTA.Native;
using System.Windows.Forms;

namespace Test
{
    /// <summary>
    /// The loops in the handlers call Wait(20) between angle changes, so one opening or closing
    /// plays out over many 20 ms steps instead of in a single frame.
    /// </summary>
    class ChopShopExample1 : Script
    {
    	/// <summary>
    	/// Row most recently returned by ReadSettings, or "NADA" when no row matched.
    	/// </summary>
    	string vehLine;
    	public int door;
    	/// <summary>
    	/// Set after a key-driven open when column 14 is "1", so the close branch of GetKeypress
    	/// runs right after that open.
    	/// </summary>
    	bool bOpen = false;
    	/// <summary>
    	/// Toggled by NumPad0; while true, ChopShopExample_Tick drives the door by speed, and
    	/// GetKeypress handles keys only for rows whose column 19 is "1".
    	/// </summary>
    	public bool bOn = true;
    	/// <summary>
    	/// Written on every tick by PressKeyBrake and read by ChopShopExample_Tick to decide
    	/// whether to lift the door further and apply the push force.
    	/// </summary>
    	public bool itBreaks = false;
    	public bool brakePressed = false;
    	/// <summary>
    	/// True once the brake lift and push have run, so a later tick without the brake lowers the
    	/// door again and clears it.
    	/// </summary>
    	public bool brkHelp = false;
    	public string keyValue;
    	public string lineValue;
    	public string line;
    	/// <summary>
    	/// Value that column 1 of a row must equal for the door lookups; it also ends up as the
    	/// door index.
    	/// </summary>
    	public int doorNumb = 1;
    	/// <summary>
    	/// Last angle written by the stepwise raise in ChopShopExample_Tick, written back to the
    	/// door when the brake is not held.
    	/// </summary>
    	public float keepRais;
    	/// <summary>
    	/// Target raise angle as a string, taken from column 13, or "200" when that column is at or
    	/// below 0.0001.
    	/// </summary>
    	public string oeffnWinkl;
   	    /// <summary>
   	    /// Per-step angle change for the brake lift and for lowering, taken from column 21 with the
   	    /// same 200 fallback.
   	    /// </summary>
   	    public string brakeSpeed = "200";

        /// <summary>
        /// Both Tick handlers run every frame and both KeyDown handlers run on every key press.
        /// </summary>
        public ChopShopExample1()
        {
            Tick += new EventHandler(ChopShopExample_Tick);
            Tick += new EventHandler(PressKeyBrake);
            KeyDown += new GTA.KeyEventHandler(ChopShopExample_KeyDown);
            KeyDown += new GTA.KeyEventHandler(GetKeypress);
        }
        
        private void PressKeyBrake(object sender, EventArgs e)
        {
        	// The lookup with keyT 10 matches the row whose column 10 is "1", which ReadSettings
        	// guarantees has more than ten fields, so column 9 exists.
        	if(Player.Character.isInVehicle())
			{
				Vehicle vehicle = Player.Character.CurrentVehicle;
				vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] splitsVeh = vehLine.Split(',');
					// Polled every tick rather than tracked by key events, so itBreaks follows the
					// current state of the brake control.
					if(Game.isGameKeyPressed(GameKey.Brake))
					{
						itBreaks = true;
						brakePressed = true;
						if(splitsVeh[9] == "1")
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
        	if(Player.Character.isInVehicle())
			{
				Vehicle vehicle = Player.Character.CurrentVehicle;
				vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] splitsVeh = vehLine.Split(',');
					if (e.Key.ToString().Trim() == "Down")
					{
						itBreaks = false;
						brakePressed = false;
						if(splitsVeh[9] == "1")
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
        	// NumPad8 shows the current model hash whenever the matched row has column 9 not "1",
        	// or no row matches; that hash is the value column 0 must hold.
        	switch (e.Key)
                {
                    case Keys.NumPad0:
                        // Flipped before the vehicle check, so the mode changes even on foot.
                        bOn = ! bOn;
                        if(Player.Character.isInVehicle())
						{
							Vehicle vehicle = Player.Character.CurrentVehicle;
							vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
							state = vehLine;
							if (vehLine != "NADA")
							{
								string[] splitsVeh = vehLine.Split(',');
								if(splitsVeh[9] == "1")
								{
									state = bOn.ToString();
									Game.DisplayText("Speed: " + vehicle.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
								}
							}
						}
                    break;
                    
                    case Keys.NumPad8:
                        if(Player.Character.isInVehicle())
						{
							Vehicle vehicle = Player.Character.CurrentVehicle;
							vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 10, "1", @"./scripts/moveDoors.ini");
							state = vehLine;
							if (vehLine != "NADA")
							{
								string[] splitsVeh = vehLine.Split(',');
								if(splitsVeh[9] == "1")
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
        
        private void GetKeypress(object sender, GTA.KeyEventArgs e)
        {
        	if(Player.Character.isInVehicle())
			{
				Vehicle vehicle = Player.Character.CurrentVehicle;
				// Uses the door row, whose column 1 equals doorNumb, unlike the brake lookups that
				// use column 10.
				vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] splitsVeh = vehLine.Split(',');
					if(splitsVeh[6] == "1")
					{
						if(!bOn || splitsVeh[19] == "1")
						{
							// Key names compare against the Keys enum text, so column 4 holds a
							// name such as "F5". With column 14 "1", the close key in column 5
							// also opens the door first, which leads into the automatic close
							// below.
							if(e.Key.ToString() == splitsVeh[4] || splitsVeh[14] == "1" && e.Key.ToString() == splitsVeh[5])
							{
								int door = Convert.ToInt32(splitsVeh[1]);
								float openAngle = float.Parse(splitsVeh[11], CultureInfo.InvariantCulture);
								// Caps the stepwise open at 251 steps of 20 ms, roughly five
								// seconds, before Open() is forced.
								var I = 0;
								if(splitsVeh[12] == "1")
								{
									// Each step writes the angle and then adds the column 11 step.
									// With a step of 5 the door is set to 5, 10, 15 and so on
									// until the game reports it fully open.
									while(!vehicle.Door((VehicleDoor) door).isFullyOpen)
									{
										Wait(20);
										vehicle.Door((VehicleDoor) door).Angle = openAngle;
										openAngle += float.Parse(splitsVeh[11], CultureInfo.InvariantCulture);
										if(vehicle.Door((VehicleDoor) door).isFullyOpen)
										{
											vehicle.Door((VehicleDoor) door).Open();
											if(splitsVeh[14] == "1")
											{
												bOpen = true;
											}
											break;
										}
										else if(I >= 250)
										{
											vehicle.Door((VehicleDoor) door).Open();
											if(splitsVeh[14] == "1")
											{
												bOpen = true;
											}										
											break;
										}
										I += 1;
									}
								}
								else
								{
									vehicle.Door((VehicleDoor) door).Open();
									if(splitsVeh[14] == "1")
									{
										bOpen = true;
									}
								}
							}
							// Runs after the open branch in the same key press, so with column 14
							// "1" the door opens, waits, and closes in one call.
							if(e.Key.ToString() == splitsVeh[5] || bOpen)
							{
								door = Convert.ToInt32(splitsVeh[1]);
								float closeSpeed = float.Parse(splitsVeh[2], CultureInfo.InvariantCulture);
								// Without column 14 the close key works only at or below the speed
								// in column 2; with column 14 it closes at any speed.
								if(vehicle.Speed <= closeSpeed || splitsVeh[14] == "1")
								{
									if(splitsVeh[14] == "1")
									{
										// Column 15 is in whole seconds; "3" gives Wait(3000).
										int delay = int.Parse(splitsVeh[15]) * 1000;
										Wait(delay);
									}
									if(splitsVeh[12] == "1")
									{
										float closeAngle = vehicle.Door((VehicleDoor) door).Angle;
										var I = 0;
										// Up to 151 steps of lowering by the column 11 step; the
										// door is snapped closed once its angle is at or below one
										// step.
										while(I <= 150)
										{
											Wait(20);
											vehicle.Door((VehicleDoor) door).Angle = closeAngle;
											closeAngle -= float.Parse(splitsVeh[11], CultureInfo.InvariantCulture);
											if(vehicle.Door((VehicleDoor) door).Angle <= float.Parse(splitsVeh[11], CultureInfo.InvariantCulture))
											{
												vehicle.Door((VehicleDoor) door).Close();
												if(splitsVeh[14] == "1")
												{
													bOpen = false;
												}
												break;
											}
											I += 1;
										}
									}
									else
									{
										vehicle.Door((VehicleDoor) door).Close();
										if(splitsVeh[14] == "1")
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
        
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
        	if(bOn)
			{
				if(Player.Character.isInVehicle())
				{
					Vehicle vehicle = Player.Character.CurrentVehicle;
					vehLine = ReadSettings(vehicle.Model.Hash.ToString(), 1, doorNumb.ToString(), @"./scripts/moveDoors.ini");
					if (vehLine != "NADA")
					{
						string[] splitVeh = vehLine.Split(',');
						int door = Convert.ToInt32(splitVeh[1]);
						float rSpeed = float.Parse(splitVeh[2], CultureInfo.InvariantCulture);
						float lSpeed = float.Parse(splitVeh[3], CultureInfo.InvariantCulture);
						// Column 7 enables the speed-driven behaviour; column 2 is the raise speed
						// and column 3 the lower speed.
						if(splitVeh[7] == "1")
						{
							if(vehicle.Speed >= rSpeed)
							{
								if(float.Parse(splitVeh[13], CultureInfo.InvariantCulture) <= 0.0001)
								{
									oeffnWinkl = 200.ToString();
								}
								else
								{
									oeffnWinkl = splitVeh[13];
								}
								if(float.Parse(splitVeh[21], CultureInfo.InvariantCulture) <= 0.0001)
								{
									brakeSpeed = 200.ToString();
								}
								else
								{
									brakeSpeed = splitVeh[21];
								}
								float doorAngle = vehicle.Door((VehicleDoor) door).Angle;
								if(splitVeh[12] == "1")
								{
									// Trace from a closed door with step 5 and target 60: the
									// passes write 0, 5, and so on up to 60, then the check breaks
									// after about 13 passes, and keepRais ends at 60.
									var I = 0;
									while(vehicle.Door((VehicleDoor) door).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
									{
										Wait(20);
										keepRais = doorAngle;
										vehicle.Door((VehicleDoor) door).Angle = doorAngle;
										doorAngle += float.Parse(splitVeh[11], CultureInfo.InvariantCulture);
										if(vehicle.Door((VehicleDoor) door).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
										{
											break;
										}
										else if(I >= 250)
										{
											vehicle.Door((VehicleDoor) door).Open();
											break;
										}
										I += 1;
									}
									brkHelp = false;
									// The brake lift only runs in a tick where the door has just
									// been raised at speed and column 8 is "1".
									if(itBreaks && splitVeh[8] == "1")
									{
										float brkRaise = vehicle.Door((VehicleDoor) door).Angle;
										var brkI = 0;
										// Lifts by brakeSpeed per step until the door is fully
										// open, reaches 359, or 351 steps pass; the loop guard
										// itself stops once the angle exceeds 250.
										while(vehicle.Door((VehicleDoor) door).Angle <= 250)
										{
											Wait(20);
											vehicle.Door((VehicleDoor) door).Angle = brkRaise;
											brkRaise += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
											if(vehicle.Door((VehicleDoor) door).isFullyOpen)
											{
												break;
											}
											else if(vehicle.Door((VehicleDoor) door).Angle >= 359)
											{
												break;
											}
											else if(brkI >= 350)
											{
												vehicle.Door((VehicleDoor) door).Open();
												break;
											}
											brkI += 1;
										}
										float brakeForce = float.Parse(splitVeh[20], CultureInfo.InvariantCulture);
										// A force along the vehicle's own Y axis, scaled by column
										// 20, applied once per tick while the brake is held.
										Vector3 force = new Vector3(0, brakeForce, 0);
										vehicle.ApplyForceRelative(force);
										brkHelp = true;
										doorAngle = 0;
									}
									else
									{
										// Brake released at speed: the earlier brake lift is
										// lowered by brakeSpeed steps until the game reports the
										// door not open, then the raise angle in keepRais is
										// restored.
										if(brkHelp)
										{
											float brkRaise = vehicle.Door((VehicleDoor) door).Angle;
											var brkI = 0;
											while(vehicle.Door((VehicleDoor) door).Angle > 0)
											{
												Wait(20);
												vehicle.Door((VehicleDoor) door).Angle = brkRaise;
												brkRaise -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
												if(!vehicle.Door((VehicleDoor) door).isOpen)
												{
													break;
												}
												else if(brkI >= 350)
												{
													vehicle.Door((VehicleDoor) door).Close();
													break;
												}
												brkI += 1;
											}
											brkHelp = false;
										}
										vehicle.Door((VehicleDoor) door).Angle = keepRais;
									}
								}
								else
								{
									vehicle.Door((VehicleDoor) door).Open();
								}
							}
							else
							{
								// Below the raise speed, a leftover brake lift is lowered the same
								// way so the door does not stay up.
								if(splitVeh[8] == "1")
								{
									if(brkHelp)
									{
										float brkRaise = vehicle.Door((VehicleDoor) door).Angle;
										var brkI = 0;
										while(vehicle.Door((VehicleDoor) door).Angle > 0)
										{
											Wait(20);
											vehicle.Door((VehicleDoor) door).Angle = brkRaise;
											brkRaise -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
											if(!vehicle.Door((VehicleDoor) door).isOpen)
											{
												break;
											}
											else if(brkI >= 350)
											{
												vehicle.Door((VehicleDoor) door).Close();
												break;
											}
											brkI += 1;
										}
										brkHelp = false;
									}
								}
							}
							// Checked separately from the raise branch, so when column 3 is not
							// below column 2 the same tick can raise and then lower the door.
							if(vehicle.Speed <= lSpeed)
							{
								if(splitVeh[12] == "1")
								{
									float closeAngle = vehicle.Door((VehicleDoor) door).Angle;
									var I = 0;
									while(I <= 150)
									{
										Wait(20);
										vehicle.Door((VehicleDoor) door).Angle = closeAngle;
										closeAngle -= float.Parse(splitVeh[11], CultureInfo.InvariantCulture);
										// Once the coarse step brings the angle to one step or
										// less, the finer brakeSpeed lowering finishes the close
										// and the outer loop ends.
										if(vehicle.Door((VehicleDoor) door).Angle <= float.Parse(splitVeh[11], CultureInfo.InvariantCulture))
										{
											float brkRaise = vehicle.Door((VehicleDoor) door).Angle;
											var brkI = 0;
											while(vehicle.Door((VehicleDoor) door).Angle > 0)
											{
												Wait(20);
												vehicle.Door((VehicleDoor) door).Angle = brkRaise;
												brkRaise -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
												if(!vehicle.Door((VehicleDoor) door).isOpen)
												{
													break;
												}
												else if(brkI >= 350)
												{
													vehicle.Door((VehicleDoor) door).Close();
													break;
												}
												brkI += 1;
											}
											break;
										}
										I += 1;
									}
								}
								else
								{
										float brkRaise = vehicle.Door((VehicleDoor) door).Angle;
										var brkI = 0;
										while(vehicle.Door((VehicleDoor) door).Angle > 0)
										{
											Wait(20);
											vehicle.Door((VehicleDoor) door).Angle = brkRaise;
											brkRaise -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
											if(!vehicle.Door((VehicleDoor) door).isOpen)
											{
												break;
											}
											else if(brkI >= 350)
											{
												vehicle.Door((VehicleDoor) door).Close();
												break;
											}
											brkI += 1;
										}									
								}
							}
						}
					}
				}
			}
        }
        /// <summary>
        /// Returns the first row, ignoring lines that start with "#", whose column 0 equals key and
        /// whose column keyT equals which1. When keyT is 10 the wanted value is forced to "1".
        /// Lines with no more than keyT fields are skipped, so the returned row always has column
        /// keyT.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs))
            {
            	string colValue;
                bool found = false;
                // The line is stored in the line field; the loop stops at the end of the file or
                // at the first match.
                while ((line = sr.ReadLine()) != null && !found)
                {
                	if(!line.StartsWith("#") && line.Split(',').Length > keyT){
	                    string[] vehData = line.Split(',');
	                    if(keyT == 10){
	                    	colValue = vehData[10];
	                    	which1 = "1";
	                    }
	                    else{
	                    	colValue = vehData[keyT]; 
	                    }
	                    if (vehData[0] == key && colValue == which1)
	                    {
	                        keyValue = line;
	                        found = true;
	                        sr.Close();
	                        break;
	                    }
	                    else
	                    {
	                        // Reset on each non-matching line, so "NADA" comes back unless a later
	                        // line matches.
	                        keyValue = "NADA";
	                        found = false;
	                        continue;
	                    }
                	}
                }
                sr.Close();
            }
            return keyValue;
        }
    }
}
