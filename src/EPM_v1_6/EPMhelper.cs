/*
 * While the player is in a vehicle, looks up the vehicle's model hash in ./scripts/moveDoors.ini
 * and acts on the matching comma-separated row. The key handlers set myKeyWatch from the keys
 * named in columns 4 and 5. The push tick reads that flag and applies a force, sized by column 20,
 * along the vehicle's Y axis. A second tick suppresses the car model for rows flagged in columns 9
 * and 10. Every handler calls ReadSettings, which reopens and rescans the file on each call, and
 * they share vehLine and myKeyWatch.
 */
namespace EPM_v1_6
{
    using System;
    using System.Globalization;
    using System.IO;
    using GTA;
    using GTA.Native;

    internal class EPMhelper : Script
    {
        public bool itBreaks = false;
        public bool brakePressed = false;
        private string vehLine;
        public string keyValue;
        public string lineValue;
        public string line;
        public bool brkHelp = false;
        /// <summary>
        /// ReadSettings matches column 1 of a row against this value, so only rows with door number
        /// 6 drive the key and push logic.
        /// </summary>
        public int doorNumb = 6;
        /// <summary>
        /// 0 at start, 1 after the column 4 key is pressed, 2 after the column 5 key, and 3 after
        /// either key is released. The push tick acts only on 1 and 2, so 3 stops the force.
        /// </summary>
        public int myKeyWatch = 0;
        public string bOn = "Auto";


        public EPMhelper()
        {
            this.Tick += this.ApplyPlaneForce_Tick;
        	this.KeyDown += GetKeypressDown;
        	this.KeyUp += GetKeypressUp;
            this.Tick += this.SuppressCar_Tick; //suppress car model
        }

 		private void SuppressCar_Tick (object sender, System.EventArgs e) //suppress car model
		{
			if (Player.Character.isInVehicle())
			{
				Vehicle v = Player.Character.CurrentVehicle;
				// keyT 10 makes ReadSettings ignore which1 and require column 10 to equal "1".
				vehLine = this.ReadSettings (v.Model.Hash.ToString (), 10, "1", "./scripts/moveDoors.ini");
				if (vehLine != "NADA")
				{
					string[] vehData = vehLine.Split (',');
					if (vehData [9] == "2") // cab door closed
					{
						int carHash = v.Model.Hash;
						Function.Call ("SUPPRESS_CAR_MODEL", carHash);
						Function.Call ("SET_CAM_INHERIT_ROLL_VEHICLE", "1", "1");

					}

				}
			}
		}

        private void GetKeypressDown(object sender, KeyEventArgs e)
        {
		 
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = this.ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
					string[] vehData = vehLine.Split(',');
					// A matching row needs at least 26 fields, because columns 23 and 25 are read
					// here and in the other handlers.
					if (vehData[23] == "0") //pgp off
                    {
						if (Convert.ToInt32(vehData[1]) == doorNumb)
    	                {
	                        	// The key name from ToString must match the ini text exactly; if
	                        	// both columns hold the same key, the second check wins and sets
	                        	// 2.
	                        	if (e.Key.ToString() == vehData[4]) {myKeyWatch = 1;}
	                        	if (e.Key.ToString() == vehData[5]) {myKeyWatch = 2;}
						}
						
                    }
                }
            }
        }
		private void GetKeypressUp(object sender, KeyEventArgs e)
        {
            if (Player.Character.isInVehicle())
            {
                Vehicle v = Player.Character.CurrentVehicle;
                vehLine = this.ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
					string[] vehData = vehLine.Split(',');

					// A release counts only when column 25 is "1". That is the same condition
					// under which the push tick applies force.
					if (vehData[23] == "0" & vehData[25] == "1") //pgp off and rgp on
                    {
						if (Convert.ToInt32(vehData[1]) == doorNumb)
    	                {
	                        	if (e.Key.ToString() == vehData[4]) {myKeyWatch = 3;}
	                        	if (e.Key.ToString() == vehData[5]) {myKeyWatch = 3;}
						}
                    }
                }
            }
        }

				
        private void ApplyPlaneForce_Tick(object sender, EventArgs e)
        {
            if (Player.Character.isInVehicle()) //is player in vehicle?
            {
                Vehicle v = Player.Character.CurrentVehicle; //get current vehicle
				vehLine = this.ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");
                if (vehLine != "NADA")
                {
					string[] vehData = vehLine.Split(',');
					if (vehData[23] == "0" & vehData[25] == "1") //pgp off and rgp on
                    {
						// Hazard lights and proofing are set on every tick while the row
						// qualifies, whether or not a key is held.
						v.HazardLightsOn = true;
						v.MakeProofTo(false, false, false, true, false);
						if (Convert.ToInt32(vehData[1]) == doorNumb)
    	                {
	    	                if (myKeyWatch == 1)
		                    {
			                    // The invariant culture means column 20 must use a dot as the
			                    // decimal mark, as in "500.5".
			                    float force = float.Parse(vehData[20], CultureInfo.InvariantCulture);
			                    float x = 0; //avoid lateral motion
			                    // With force 500, key 1 gives y = -500, and the key 2 branch below
			                    // gives +500.
			                    float y = -force;
			                    float z = 0; //avoid vertical motion
			                    Vector3 posAdjust = new Vector3(x,y,z);
			                    v.ApplyForceRelative(new Vector3(1, 0, 0), posAdjust);
			                    v.ApplyForceRelative(new Vector3(-1, 0, 0));
			                    // myKeyWatch is not reset here, so the same force is applied again
			                    // on every tick until a key release sets it to 3.
			                    return;
		                    }
		                    if (myKeyWatch == 2)
		                    {
			                    float force = float.Parse(vehData[20], CultureInfo.InvariantCulture);
			                    float x = 0; //avoid lateral motion
			                    float y = force;
			                    float z = 0; //avoid vertical motion
			                    Vector3 posAdjust = new Vector3(x,y,z);
			                    v.ApplyForceRelative(new Vector3(1, 0, 0), posAdjust);
			                    v.ApplyForceRelative(new Vector3(-1, 0, 0));
			                    return;
		                    }
		                }
		            }
	            }
            }
        }
        /// <summary>
        /// Scans from the top, skipping lines that start with '#' or have keyT or fewer fields.
        /// Returns the first line whose column 0 equals key and whose column keyT equals which1, or
        /// "1" when keyT is 10. Otherwise returns "NADA". FileMode.Open throws if the file is
        /// missing.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            using (var iniFile = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
            using (var sr = new StreamReader(iniFile))
            {
                bool found = false;
                // The line is read before found is tested, but break already leaves the loop on a
                // match.
                while (((line = sr.ReadLine()) != null) && !found)
                {
	                string colValue, verification;
                	if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
						string[] vehData = line.Split(',');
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
