/*
 * Animates chosen doors of the player's current vehicle as movable surfaces. Each handler looks up
 * the vehicle's model hash in moveDoors.ini through ReadSettings, splits the matched
 * comma-separated line into columns, and steps a door angle in small increments with a Wait
 * between steps. Key bindings are read once from moveDoors.conf by ReadConfig in the constructor,
 * while most handlers reopen the ini on each tick or key event. Key handlers reach the tick
 * handlers through shared fields: bOn picks the automatic or manual path, myKeyWatch drives
 * MyKeyWatcher, and itBreaks from PressKeyBrake feeds the brake step, while keepRais, oeffnWinkl
 * and brakeSpeed carry angles between steps.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using System.IO;
namespace EPM_v1_5
{
       internal class EPM4 : GTA.Script
    {
		
		/// <summary>
		/// Line last returned by ReadSettings. Each handler overwrites it before reading it, so it
		/// carries nothing from one handler to the next.
		/// </summary>
		private string vehLine;
		/// <summary>
		/// Door index taken from column 1 in the close block of GetKeypress.
		/// </summary>
		public int door;
		/// <summary>
		/// Result buffer for ReadSettings, reset to "NADA" at the start of each call.
		/// </summary>
		public string keyValue;
		public string lineValue;
		/// <summary>
		/// Current text line of whichever reader ran last, ReadSettings or ReadConfig.
		/// </summary>
		public string line;
		/// <summary>
		/// Last angle written by an opening loop in ChopShopExample_Tick, GetLightsOnOff_Tick or
		/// PlanePropeller_Tick. When the player is not braking, ChopShopExample_Tick writes it back
		/// to the door.
		/// </summary>
		public float keepRais;
		/// <summary>
		/// Target angle held as text. ChopShopExample_Tick sets it from column 13, or "200", before
		/// its loop reads it, and PlanePropeller_Tick sets it from column 25.
		/// </summary>
		public string oeffnWinkl;
		/// <summary>
		/// Brake step size as text. It keeps its value between ticks, so the closing branch that
		/// runs below open speed uses the value set on the last tick at or above open speed, or
		/// "200" before any such tick.
		/// </summary>
		public string brakeSpeed = "200";
		/// <summary>
		/// Key names from moveDoors.conf. Each is compared with e.Key.ToString(), so it must be
		/// spelled exactly as that text.
		/// </summary>
		public string keyHash;		
		public string keyAut;
		public string keyMan;
		public string keyRolL;
		public string keyRolR;
		public string keyPitD;
	    public string keyPitU;
		public string keyLift;
		public string keySink;
		public string keyYawL;
		public string keyYawR;
		
		/// <summary>
		/// Set when GetKeypress opens a door whose column 14 is 1. It makes the close block in the
		/// same call run, and it is cleared once the door closes.
		/// </summary>
		private bool bOpen = false;
		/// <summary>
		/// Mode chosen with keyAut or keyMan. "Auto" lets ChopShopExample_Tick act, and "Manual"
		/// lets GetKeypress act even when column 19 is not 1.
		/// </summary>
		public string bOn = "Auto";
		/// <summary>
		/// Tracks whether the MoveDown game key is held. PressKeyBrake writes it each tick and the
		/// brake branch of ChopShopExample_Tick reads it.
		/// </summary>
		public bool itBreaks = false;
		public bool brakePressed = false;
		public bool brkHelp = false;
		/// <summary>
		/// Value that the door handlers look up in column 1. ReadSettings only returns lines whose
		/// column 1 is exactly "4", so the later checks against doorNumb always pass for a returned
		/// line.
		/// </summary>
		public int doorNumb = 4;
		/// <summary>
		/// Starts at 0. It is 1 while the raise key is down, 2 while the lower key is down, and 3
		/// after either key is released; MyKeyWatcher acts on it each tick.
		/// </summary>
		public int myKeyWatch = 0;
		
		
		
		
		
		
		/// <summary>
		/// Subscribes the handlers, then reads the eleven key bindings. ReadConfig opens
		/// moveDoors.conf with FileMode.Open, so that file must exist when the script starts.
		/// </summary>
		public EPM4()
		{
			
			Tick += this.GetLightsOnOff_Tick;
			Tick += this.GetSpecialDoors;
			Tick += this.ChopShopExample_Tick;
			Tick += this.PressKeyBrake;
			
			
			KeyDown += this.PlaneTrigger_KeyDown;
			KeyUp += this.PlaneTrigger_KeyUp;			
			KeyDown += this.PlaneElevatorTrigger_KeyDown;
			KeyUp += this.PlaneElevatorTrigger_KeyUp;
			KeyDown += this.ChopShopExample_KeyDown;
			KeyDown += this.GetKeypress;
			Tick += this.MyKeyWatcher;			
			Tick += this.PlanePropeller_Tick;
			
			// Each call rescans the conf file from the top for a line that starts with the given
			// number and a colon.
			keyHash = ReadConfig(1, "./scripts/moveDoors.conf");		
			keyAut = ReadConfig(2, "./scripts/moveDoors.conf");
			keyMan = ReadConfig(3, "./scripts/moveDoors.conf");
			keyRolL = ReadConfig(4, "./scripts/moveDoors.conf");
			keyRolR = ReadConfig(5, "./scripts/moveDoors.conf");
			keyPitD = ReadConfig(6, "./scripts/moveDoors.conf");
			keyPitU = ReadConfig(7, "./scripts/moveDoors.conf");
			keyLift = ReadConfig(8, "./scripts/moveDoors.conf");
			keySink = ReadConfig(9, "./scripts/moveDoors.conf");
			keyYawL = ReadConfig(10, "./scripts/moveDoors.conf");
			keyYawR = ReadConfig(11, "./scripts/moveDoors.conf");
			
		}
		
		#region MyDoors  (Planedoors)
		
		
		/// <summary>
		/// Handles type-1 doors, where column 23 is 1 and column 25 is 3. Every key press first
		/// puts the door at the rest angle from column 24. The key named in column 4 then either
		/// steps the angle up, or closes the door at once when column 12 is not 1.
		/// </summary>
		void PlaneTrigger_KeyDown(object sender, GTA.KeyEventArgs e)
		{        
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if (words[23] == "1" & (words[25]) == "3") 
					{
						if (Convert.ToInt32(words[1]) == doorNumb)
						{
							int myDoor = Convert.ToInt32(words[1]);
							veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);

							
							if (e.Key.ToString() == words[4])
							{
								float openAngle = float.Parse(words[24], CultureInfo.InvariantCulture);


								if (words[12] == "1") 
								{
									
									float i = 0;
									// The angle grows by column 11 every 20 ms; with a rest angle
									// of 0 and a step of 5 it writes 0, 5, 10 and so on. The loop
									// ends with Close() both when the game reports the door fully
									// open and after 250 steps, about five seconds.
									while(!veh.Door((GTA.VehicleDoor)myDoor).isFullyOpen)
									{
										Wait(20);
										veh.Door((GTA.VehicleDoor)myDoor).Angle = openAngle;
										openAngle += float.Parse(words[11], CultureInfo.InvariantCulture);
										
										if (veh.Door((GTA.VehicleDoor)myDoor).isFullyOpen)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Close();
											break;				
										}
										if (i >= 250)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Close();
											break;
										}
										else 
										{
											i++;
										}	
									} 
								}
								
								else 
								{
									veh.Door((GTA.VehicleDoor)myDoor).Close();
								}
							} 
							
							else {
								// Any other key puts the door back at the rest angle.
								veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);
							} 
						}
					}
				}						
			} 
		}
		
		/// <summary>
		/// On release of any key, for any type-1 line, resets the door to the rest angle. For the
		/// column 4 key with column 12 set, it then steps the door down by column 11 while the
		/// reported angle is still above the rest angle, capped at 250 steps.
		/// </summary>
		void PlaneTrigger_KeyUp(object sender, GTA.KeyEventArgs e)
		{	
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if (words[23] == "1")
					{
						if (Convert.ToInt32(words[1]) == doorNumb)
						{
							int myDoor = Convert.ToInt32(words[1]);
							veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);
							
							
							if (e.Key.ToString() == words[4])
							{
								
								float closeAngle = float.Parse(words[24], CultureInfo.InvariantCulture);
								
								if (words[12] == "1") 
								{
									
									float i = 0;
									while(veh.Door((GTA.VehicleDoor)myDoor).Angle > float.Parse(words[24], CultureInfo.InvariantCulture))
									{
										Wait(20);
										veh.Door((GTA.VehicleDoor)myDoor).Angle = closeAngle;
										closeAngle -= float.Parse(words[11], CultureInfo.InvariantCulture);
										if (i >= 250)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);
											
											break;				
										}
										else 
										{
											i++;
										}	
									} 
								}							
								
								else 
								{
									veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);
								} 
							} 
							else 
							{
								veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);
							}							
						}
					}
				}						
			} 
		}
		
		
		/// <summary>
		/// Handles type-2 doors by recording which key is down in myKeyWatch: the column 4 key
		/// gives 1 and the column 5 key gives 2. MyKeyWatcher performs the motion, and any other
		/// key closes the door.
		/// </summary>
		void PlaneElevatorTrigger_KeyDown(object sender, GTA.KeyEventArgs e)
		{        
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if (words[23] == "2")
					{
						if (Convert.ToInt32(words[1]) == doorNumb)
						{
							int myDoor = Convert.ToInt32(words[1]);
							veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);
							
							if (e.Key.ToString() == words[4])
							{
								myKeyWatch = 1;
								
							}				
							
							else if (e.Key.ToString() == words[5])
							{
								myKeyWatch = 2;
								
							}							
							else {
								veh.Door((GTA.VehicleDoor)myDoor).Close();
							}
						}
					}
				}						
			} 
		}
		
		/// <summary>
		/// Releasing either the column 4 key or the column 5 key sets myKeyWatch to 3, and
		/// MyKeyWatcher then holds the rest angle again.
		/// </summary>
		void PlaneElevatorTrigger_KeyUp(object sender, GTA.KeyEventArgs e)
		{	
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if (words[23] == "2")
					{
						if (Convert.ToInt32(words[1]) == doorNumb)
						{
							if (e.Key.ToString() == words[4])
							{
								myKeyWatch = 3;
								
							}				
							
							if (e.Key.ToString() == words[5])
							{
								myKeyWatch = 3;
							}
							
							
						}
					}
				}						
			} 
		}
		
		
		/// <summary>
		/// Tick side of the type-2 door. It acts on myKeyWatch every tick, so a held key repeats
		/// its motion on each tick until KeyUp sets the value to 3.
		/// </summary>
		void MyKeyWatcher(object sender, System.EventArgs e)
		{
					
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if (words[23] == "2")
					{
						if (Convert.ToInt32(words[1]) == doorNumb)
						{
							int myDoor = Convert.ToInt32(words[1]);
							
							if (myKeyWatch == 0 || myKeyWatch == 3)
							{
								veh.Door((GTA.VehicleDoor)myDoor).Angle = float.Parse(words[24], CultureInfo.InvariantCulture);
							}
							
							if (myKeyWatch == 1)
							{	
								
								if (words[12] == "1") 
								{						
									
									// Raising starts from the door's current angle, not the rest
									// angle. Each 20 ms step adds column 11, and the new angle is
									// written only after the fully-open check and the 250-step
									// check; a reported angle above 300 also stops the loop.
									float openAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
									float i = 0;
									
									while(veh.Door((GTA.VehicleDoor)myDoor).Angle <= 300)
									{
										Wait(20);
										openAngle += float.Parse(words[11], CultureInfo.InvariantCulture);
										
										if (veh.Door((GTA.VehicleDoor)myDoor).isFullyOpen)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Open();
											break;
										}
										
										if (i >= 250)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Open();
											
											break;
										}
										
										else 
										{
											veh.Door((GTA.VehicleDoor)myDoor).Angle = openAngle;
											i++;
										}
									} 
								}
								
								else 
								{
									veh.Door((GTA.VehicleDoor)myDoor).Open();
								}
							}
							
							// Lowering has no column 12 check. It always steps down by column 11
							// and ends with Close() once the game no longer reports the door open,
							// or after 250 steps.
							if (myKeyWatch == 2)
							{
								float closeAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
								
								float i = 0;
								while(veh.Door((GTA.VehicleDoor)myDoor).Angle <= 300)
								{
									Wait(20);									
									
									closeAngle -= float.Parse(words[11], CultureInfo.InvariantCulture);
									
									
									if (!veh.Door((GTA.VehicleDoor)myDoor).isOpen)
									{
										veh.Door((GTA.VehicleDoor)myDoor).Close();
										
										break;
									}
									
									if (i >= 250)
									{
										veh.Door((GTA.VehicleDoor)myDoor).Close();
										
										break;
									}	
									
									else 
									{	
										veh.Door((GTA.VehicleDoor)myDoor).Angle = closeAngle;
										i++;
									}
								}
							}		
						}
					}
				}						
			} 
		}
		
		#endregion MyDoors
		
		/// <summary>
		/// Type-3 lines sweep the door from 0 up to the angle in column 25 on every tick, with
		/// Wait(0) between steps, so the part cycles for as long as the player stays in the
		/// vehicle. With a target of 90 and a step of 30 it writes 0, 30, 60 and 90, then stops.
		/// </summary>
		void PlanePropeller_Tick(object sender, System.EventArgs e)
		{
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					int myDoor = Convert.ToInt32(words[1]);
					
					if (words[23] == "3") 
					{
						// This writes the shared oeffnWinkl field. ChopShopExample_Tick sets its
						// own value before reading the field, so no value passes between the two
						// handlers.
						oeffnWinkl = words[25];
						
						float openAngle = 0.0f;
						
						float i = 0;
						
						while (veh.Door((GTA.VehicleDoor)myDoor).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
						{
							
							Wait(0);
							keepRais = openAngle;
							veh.Door((GTA.VehicleDoor)myDoor).Angle = openAngle;
							openAngle += float.Parse(words[11], CultureInfo.InvariantCulture);							
							
							if (veh.Door((GTA.VehicleDoor)myDoor).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
							{
								break;
							}
							
							else if (i >= 250)
							{
								break;
							}
							
							else 
							{
								i++;	
							}	
						} 
					}					
				}
			}							
		}
		
		
		
		
		#region bunny bug code
		
		
		/// <summary>
		/// When column 22 is 1, copies the angle of the door in column 1 onto the door in column 2
		/// on every tick, both while the player is entering and once seated. Column 2 is read here
		/// as a door index, while GetKeypress and ChopShopExample_Tick parse the same column as a
		/// speed.
		/// </summary>
		void GetSpecialDoors(object sender, System.EventArgs e)
		{			
			if (GTA.Game.Player.Character.isGettingIntoAVehicle)
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if (words[22] == "1")
					{
						int myDoor = Convert.ToInt32(words[1]);
						int mySlaveDoor = Convert.ToInt32(words[2]);
						
						veh.Door((GTA.VehicleDoor)mySlaveDoor).Angle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
					}
				}			
			}
			if (GTA.Game.Player.Character.isInVehicle())
			{
				
				
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					int myDoor = Convert.ToInt32(words[1]);
					int mySlaveDoor = Convert.ToInt32(words[2]);
					
					if (words[22] == "1")
					{
						veh.Door((GTA.VehicleDoor)mySlaveDoor).Angle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
					}
				}				
			}
			
		}
		#endregion  bunny bug code
		
		/// <summary>
		/// Uses the first line for the model whose column 10 is 1 and, when column 16 is 1, ties
		/// the door in column 1 to the headlights. With the lights on the door rises toward column
		/// 18 in steps of column 17; with them off it lowers until the game reports it closed.
		/// Because this runs every tick, the door follows the lights continuously.
		/// </summary>
		void GetLightsOnOff_Tick(object sender, System.EventArgs e)
		{
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if (words[16] == "1")
					{
						if (veh.LightsOn == true)
						{
							if (words[9] == "1")
							{
								GTA.Game.DisplayText("LICHT: AN ");
							}
							
							int myDoor = Convert.ToInt32(words[1]);							
							
							float doorAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
							
							
							string lightsAngle = words[18];
							
							// Raising only starts below the column 18 angle and also stops once
							// the computed angle reaches 250. From 10 with a step of 20 toward 60
							// it writes 10, 30, 50 and 70, then sees 70 ≥ 60 and calls Open().
							if (doorAngle < float.Parse(lightsAngle, CultureInfo.InvariantCulture))
							{						
								float i = 0;
								while(veh.Door((GTA.VehicleDoor)myDoor).Angle <= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
								{
									Wait(20);
									
									keepRais = doorAngle;
									veh.Door((GTA.VehicleDoor)myDoor).Angle = doorAngle;
									
									doorAngle += float.Parse(words[17], CultureInfo.InvariantCulture);
									
									if (veh.Door((GTA.VehicleDoor)myDoor).Angle >= float.Parse(lightsAngle, CultureInfo.InvariantCulture))
									{
										veh.Door((GTA.VehicleDoor)myDoor).Open();
										break;
									}
									if (doorAngle >= 250)
									{
										veh.Door((GTA.VehicleDoor)myDoor).Open();
										break;
									}							
									else 
									{
										i++;
									}								
								}
							}
						}												
						else 
						{
							if (words[9] == "1")
							{
								GTA.Game.DisplayText("LICHT: AUS ");
							}
							
							int myDoor = Convert.ToInt32(words[1]);
							
							float closeAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
							
							float j = 0;
							// Lowering starts from the current angle and runs while the angle is
							// above 0. It ends with Close() when the game no longer reports the
							// door open, or after 250 steps.
							while(veh.Door((GTA.VehicleDoor)myDoor).Angle > 0)
							{
								Wait(20);
								
								veh.Door((GTA.VehicleDoor)myDoor).Angle = closeAngle;
								closeAngle -= float.Parse(words[17], CultureInfo.InvariantCulture);
								
								if (!veh.Door((GTA.VehicleDoor)myDoor).isOpen)
								{
									veh.Door((GTA.VehicleDoor)myDoor).Close();
									break;
								}	
								
								if (j >= 250)
								{
									veh.Door((GTA.VehicleDoor)myDoor).Close();
									break;
								}
								else 
								{
									j++;
								}
								
							}
						}
					}
				}						
			} 
		}
		
		
		/// <summary>
		/// Polls the MoveDown game key each tick, only for models that have a line with column 10
		/// set to 1, and stores the result in itBreaks and brakePressed. When column 9 is set it
		/// also shows the brake state on screen.
		/// </summary>
		void PressKeyBrake(object sender, System.EventArgs e)
		{			
			
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					
					if(GTA.Game.isGameKeyPressed(GTA.GameKey.MoveDown))
					{
						
						itBreaks = true;
						brakePressed = true;
						if (words[9] == "1")
						{
							GTA.Game.DisplayText("Bremse: " + brakePressed);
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
		/// Clears both brake flags for a key whose name is "Down", using the same lookup and
		/// on-screen message as PressKeyBrake.
		/// </summary>
		void ReleaseKeyBrake(object sender, GTA.KeyEventArgs e)
		{			
			
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					
					if (e.Key.ToString().Trim() == "Down")
					{
						
						itBreaks = false;
						brakePressed = false;
						if (words[9] == "1")
						{
							GTA.Game.DisplayText("Bremse: " + brakePressed);
						}
						
					}					
				}
			}	
		}
		
		
		
		
		
		
		
		
		/// <summary>
		/// Maps key presses to actions: keyAut sets bOn to Auto, keyMan sets it to Manual, and
		/// keyHash shows vehicle information. The checks run in that order, so if one key is bound
		/// to several actions, keyHash wins over keyMan and keyMan over keyAut.
		/// </summary>
		void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e)
		{
			int keypress = 0;	
			if (e.Key.ToString() == keyAut)
				keypress = 1;
			if (e.Key.ToString() == keyMan)
				keypress = 2;				
			if (e.Key.ToString() == keyHash)
				keypress = 3;				
			
			switch (keypress)
			{
				case (1):
					bOn = "Auto";
					// The mode message stays for 15000 ms. When a line matches and column 9 is
					// set, a second message shows the speed, the mode and the matched line.
					GTA.Game.DisplayText("EPM: AUTO", 15000);
					
					if (GTA.Game.Player.Character.isInVehicle())
					{
						var veh = GTA.Game.Player.Character.CurrentVehicle;
						
						vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
						string state = vehLine;
						if (vehLine != "NADA")
						{
							string[] words = vehLine.Split(','); 
							if (words[9] == "1")
							{
								state = bOn.ToString();
								GTA.Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",",", "));
							}
						}
					}
					
					break;
				case (2):
					GTA.Game.DisplayText("EPM: MANUAL", 15000);
					bOn = "Manual";				
					break;
				// With column 9 set this shows the matched line. Otherwise, or when no line
				// matches, it shows the model hash, the value that column 0 of a moveDoors.ini
				// line must equal for the vehicle to be found.
				case (3):
					if (GTA.Game.Player.Character.isInVehicle())
					{
						var veh = GTA.Game.Player.Character.CurrentVehicle;
						
						vehLine = ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
						string state = vehLine;
						
						if (vehLine != "NADA")
						{
							
							string[] words = vehLine.Split(','); 
							if (words[9] == "1")
							{
								state = bOn.ToString();
								GTA.Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",",", ") + " | ");
							}
							else 
							{
								GTA.Game.DisplayText(GTA.Game.Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
							}
						}
						else 
						{
							GTA.Game.DisplayText(GTA.Game.Player.Character.CurrentVehicle.Model.Hash.ToString(), 15000);
						}
					}
					
					
					break;
					
			}			
			
		}		
		
		/// <summary>
		/// Manual door control. It runs only for lines whose column 8 is 0 or 2 and column 6 is 1,
		/// and only in Manual mode unless column 19 is 1. The column 4 key opens the door; the
		/// column 5 key closes it when the speed is at most column 2, or at any speed when column
		/// 14 is 1.
		/// </summary>
		void GetKeypress(object sender, GTA.KeyEventArgs e)
		{
			if (GTA.Game.Player.Character.isInVehicle())
			{
				var veh = GTA.Game.Player.Character.CurrentVehicle;
				
				vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] words = vehLine.Split(','); 
					if ((words[8] == "0" | words[8] == "2") & words[6] == "1")
					{
						if (bOn == "Manual" | words[19] == "1")
						{
							// With column 14 set, the column 5 key also opens the door and opening
							// sets bOpen. That makes the close block below run in the same call,
							// so the door stays open for column 15 seconds and then shuts by
							// itself.
							if (e.Key.ToString() == words[4] | (words[14] == "1" && e.Key.ToString() == words[5]))
							{
								int myDoor = Convert.ToInt32(words[1]);
								// The first angle written is the step size itself, not the door's
								// current angle. Each 20 ms step then adds column 11 until the
								// game reports the door fully open or 250 steps pass.
								float svAngle = float.Parse(words[11], CultureInfo.InvariantCulture);
								
								
								if (words[12] == "1") 
								{
									
									float i = 0;
									while(!veh.Door((GTA.VehicleDoor)myDoor).isFullyOpen)
									{
										Wait(20);
										veh.Door((GTA.VehicleDoor)myDoor).Angle = svAngle;
										svAngle += float.Parse(words[11], CultureInfo.InvariantCulture);
										
										if (veh.Door((GTA.VehicleDoor)myDoor).isFullyOpen)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Open();
											if (words[14] == "1")
											{
												bOpen = true;
											}				
											break;				
										}
										if (i >= 250)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Open();
											
											if (words[14] == "1")
											{
												bOpen = true;
											}				
											break;
										}
										else 
										{
											i++;
										}									
									} 
								}
								
								else 
								{
									veh.Door((GTA.VehicleDoor)myDoor).Open();
									if (words[14] == "1")
									{
										bOpen = true;
									}
								}
							}
							
							if (e.Key.ToString() == words[5] | bOpen)
							{
								door = Convert.ToInt32(words[1]);
								float closeSpeed = float.Parse(words[2], CultureInfo.InvariantCulture);
								if (veh.Speed <= closeSpeed | words[14] == "1")
								{
									
									if (words[14] == "1")
									{
										// Column 15 is parsed as whole seconds; a value of 3 gives
										// Wait(3000).
										int delay = int.Parse(words[15]) * 1000;
										Wait(delay);
									}
									if (words[12] == "1") 
									{
										
										float closeAngle = veh.Door((GTA.VehicleDoor)door).Angle;
										float i = 0;
										
										// Lowering runs at most 151 steps and ends with Close()
										// once the reported angle is no more than one step.
										while(i <= 150)
										{
											Wait(20);
											veh.Door((GTA.VehicleDoor)door).Angle = closeAngle;
											closeAngle -= float.Parse(words[11], CultureInfo.InvariantCulture);
											if (veh.Door((GTA.VehicleDoor)door).Angle <= float.Parse(words[11], CultureInfo.InvariantCulture))
											{
												veh.Door((GTA.VehicleDoor)door).Close();
												
												if (words[14] == "1")
												{
													bOpen = false;
												}				
												break;
											}
											i++;
										}
									}				
									else 
									{
										veh.Door((GTA.VehicleDoor)door).Close();
										if (words[14] == "1")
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
		/// Automatic mode, run each tick while bOn is Auto. With column 7 set and the speed at or
		/// above column 2, the door opens toward oeffnWinkl, and in modes 1 and 2 it opens further
		/// and pushes the vehicle while MoveDown is held. Below that speed, modes 1 and 2 close the
		/// door, and separately, at or below column 3, modes 0 and 2 close it as well.
		/// </summary>
		void ChopShopExample_Tick(object sender, System.EventArgs e)
		{
			if (bOn == "Auto")
			{
				if (GTA.Game.Player.Character.isInVehicle())
				{
					var veh = GTA.Game.Player.Character.CurrentVehicle;
					
					vehLine = ReadSettings(veh.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
					if (vehLine != "NADA")
					{
						
						string[] words = vehLine.Split(','); 
						int myDoor = Convert.ToInt32(words[1]);
						float openSpeed = float.Parse(words[2], CultureInfo.InvariantCulture);
						float schwell = float.Parse(words[3], CultureInfo.InvariantCulture);
						
						if (words[7] == "1")
						{
							if (veh.Speed >= openSpeed)
							{
								// A column 13 or column 21 value of 0.0001 or less, zero included,
								// falls back to "200".
								if (float.Parse(words[13], CultureInfo.InvariantCulture) <= 0.0001)
								{
									oeffnWinkl = "200";
								}
								else 
								{
									oeffnWinkl = words[13];
								}
								if (float.Parse(words[21], CultureInfo.InvariantCulture) <= 0.0001)
								{
									brakeSpeed = "200";
								}
								else 
								{
									brakeSpeed = words[21];
								}
								
								// Opening continues from the current angle, so each tick resumes
								// wherever the door is.
								float openAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
								
								
								if (words[12] == "1") 
								{
									
									float i = 0;
									while(veh.Door((GTA.VehicleDoor)myDoor).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
									{
										Wait(20);
										keepRais = openAngle;
										veh.Door((GTA.VehicleDoor)myDoor).Angle = openAngle;
										openAngle += float.Parse(words[11], CultureInfo.InvariantCulture);
										
										if (veh.Door((GTA.VehicleDoor)myDoor).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture))
										{
											break;
										}
										if (i >= 250)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Open();
											break;
										}
										else 
										{
											i++;
										}
									} 
									brkHelp = false;
									
									// In modes 1 and 2 a held brake steps the door by brakeSpeed
									// until it is fully open, its angle passes 359, or 250 steps
									// run. A vehicle-relative force of (0, column 20, 0) is then
									// applied, once for each tick the key stays held.
									if (itBreaks && (words[8] == "1" || words[8] == "2"))
									{
										float brakeAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
										float j = 0;
										while(veh.Door((GTA.VehicleDoor)myDoor).Angle <= 359)
										{
											Wait(20);
											veh.Door((GTA.VehicleDoor)myDoor).Angle = brakeAngle;
											brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
											if (veh.Door((GTA.VehicleDoor)myDoor).isFullyOpen)
											{
												break;
											}
											if (j >= 250)
											{
												veh.Door((GTA.VehicleDoor)myDoor).Open();
												break;
											}
											else 
											{
												j++;
											}
										}
										float brakeForce = float.Parse(words[20], CultureInfo.InvariantCulture);
										
										
										GTA.Vector3 force = new GTA.Vector3(0, brakeForce, 0);	
										veh.ApplyForceRelative(force);
										
										brkHelp = true;									
										openAngle = 0;
										
										
										
									}	
									else {
										if (brkHelp == true)
										{
											
											float closeAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
											float k = 0;
											while(veh.Door((GTA.VehicleDoor)myDoor).Angle > 0)
											{
												Wait(20);
												veh.Door((GTA.VehicleDoor)myDoor).Angle = closeAngle;
												closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
												
												
												if (!veh.Door((GTA.VehicleDoor)myDoor).isOpen)
												{
													break;
												}
												
												if (k >= 250)
												{
													veh.Door((GTA.VehicleDoor)myDoor).Close();
													break;
												}													
												else 
												{
													k++;
												}
											}
											brkHelp = false;
										}
										
										// Without braking, the door returns to keepRais, the angle
										// last written by an opening loop. This pulls the door
										// back down after a brake tick left it fully open.
										veh.Door((GTA.VehicleDoor)myDoor).Angle = keepRais;
										
									}
								} 
								
								else 
								{
									veh.Door((GTA.VehicleDoor)myDoor).Open();
								}
							}
							else {
								// Below open speed, modes 1 and 2 lower the door by brakeSpeed.
								// The loop ends with Close() at 0.001 or less, when the game no
								// longer reports the door open, or after 350 steps.
								if (words[8] == "1" || words[8] == "2")
								{
									
									float closeAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
									
									float i = 0;
									while(veh.Door((GTA.VehicleDoor)myDoor).Angle > 0)
									{
										Wait(20);
										veh.Door((GTA.VehicleDoor)myDoor).Angle = closeAngle;
										closeAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
										if (veh.Door((GTA.VehicleDoor)myDoor).Angle <= 0.001)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Close();
											break;
										}
										
										if(!veh.Door((GTA.VehicleDoor)myDoor).isOpen)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Close();
											break;
										}	
										
										if (i >= 350)
										{
											veh.Door((GTA.VehicleDoor)myDoor).Close();
											break;
										}
										else 
										{
											i++;
										}
										
									}
								}
							}
							// This check runs whether or not column 7 is set. With column 2 at 20
							// and column 3 at 5, a mode-0 door opened at speed 20 stays open at 12
							// and closes at 4, while a mode-1 door starts closing as soon as the
							// speed drops below 20.
							if (veh.Speed <= schwell)
							{
								if ((words[8] == "0" | words[8] == "2") & words[12] == "1")
								{
									float closeAngle = veh.Door((GTA.VehicleDoor)myDoor).Angle;
									
									float i = 0;
									while(i <= 350)
									{
										Wait(20);
										veh.Door((GTA.VehicleDoor)myDoor).Angle = closeAngle;
										closeAngle -= float.Parse(words[11], CultureInfo.InvariantCulture);
										if (veh.Door((GTA.VehicleDoor)myDoor).Angle <= float.Parse(words[11], CultureInfo.InvariantCulture))
										{
											
											veh.Door((GTA.VehicleDoor)myDoor).Close();
											break;
										}
										
										else 
										{
											i++;
										}
										
									}
								}				
								else 
								{
									veh.Door((GTA.VehicleDoor)myDoor).Close();
								}
							}
						}
					}
				}						
			}
		}
		
		
		
		/// <summary>
		/// Returns the first line not starting with # whose column 0 equals key and whose column
		/// keyT equals which1, or "NADA" if no line matches; with keyT 10 the expected value is
		/// always "1" and which1 is ignored. For hash 12345 and doorNumb 4, the line "12345,4,..."
		/// matches and "12345,2,..." is passed over. The door handlers read up to column 25, so
		/// their lines need 26 fields.
		/// </summary>
		private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
		{
			lineValue = "no";
			keyValue = "NADA";
			
			// The file is opened with FileMode.Open, so moveDoors.ini must exist whenever a
			// handler calls this method.
			using (FileStream file = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
			using (StreamReader sr = new StreamReader(file))
			{
				bool found = false;	
				while ((line = sr.ReadLine()) != null & found == false)
				{
					// Lines with keyT or fewer fields are skipped before any column is indexed.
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
						
						
						// The comparison is exact and case-sensitive with no trimming, so spaces
						// around commas prevent a match.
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
		
		/// <summary>
		/// Returns the text between the first and second colon of the first line that starts with
		/// keyT and a colon; for keyT 3 the line "3:F6" gives "F6". It returns an empty string if
		/// no line matches. Because the prefix includes the colon, keyT 1 does not match a line
		/// starting "10:".
		/// </summary>
		public string ReadConfig(int keyT, string iniFilePath)
		{	
			
			string configValue = "";
			
			using (FileStream file = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
			using (StreamReader sr = new StreamReader(file))
			{
				bool found = false;	
				while ((line = sr.ReadLine()) != null & found == false)
				{
					if (line.StartsWith(keyT + ":"))
					{
						string[] configLine = line.Split(':'); 
						sr.Close();
						configValue = configLine[1];
						found = true;
						break;    					
					}
				}
				
				sr.Close();
				
			}
			return configValue;
		}
		
	}
}
