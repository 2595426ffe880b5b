/*
 * Opens and closes one configured door of the player's current vehicle, using rows of
 * ./scripts/moveDoors.ini whose first comma-separated field is the vehicle model hash. On every
 * tick ChopShopExample_Tick re-reads the row and, while bOn is set, swings the door open above one
 * speed and shut below another. PressKeyBrake records in itBreaks whether a game key is held, and
 * the tick then opens the door further and pushes the vehicle. The key handlers toggle bOn, show
 * the row or the model hash on screen, and open or close the door with keys named in the row.
 * Every lookup goes through ReadSettings, which returns the matching line or the sentinel "NADA".
 */
namespace Test {

    using GTA;
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using System.IO;


    class ChopShopExample5 : Script {
        /// <summary>
        /// Holds the last row returned by ReadSettings; each handler overwrites it before reading
        /// it, so no value carries over between handlers.
        /// </summary>
        private string vehLine;   
        /// <summary>
        /// Set after a manual open when column 14 is "1", so the close block in GetKeypress runs in
        /// the same key press; cleared again once the door is closed.
        /// </summary>
        private bool bOpen = false;     
        /// <summary>
        /// Automatic mode flag, toggled by NumPad0; while it is true the tick moves the door, and
        /// manual keys work only if column 19 is "1".
        /// </summary>
        public bool bOn = true;
        public int door;
        public string keyValue;
        public string lineValue;
        public string line;
        /// <summary>
        /// Last angle written by the tick's slow opening loop, put back on the door when not
        /// braking; if that loop does not run, it keeps the value from an earlier tick.
        /// </summary>
        public float keepRais;
        /// <summary>
        /// Target opening angle as text: column 13, or 200 when column 13 is at most 0.0001.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Angle change per step for the brake opening and for closing; only refreshed while the
        /// vehicle is at or above the open speed, so until then it stays "200" or keeps an earlier
        /// vehicle's value.
        /// </summary>
        public string brakeSpeed = "200";

        /// <summary>
        /// Mirrors the held state of the brake key; only this flag, not brakePressed, is read by
        /// the tick.
        /// </summary>
        public bool itBreaks = false;
        public bool brakePressed = false;
        /// <summary>
        /// True after the brake push was applied, which makes the tick lower the door once speed
        /// falls below the open speed.
        /// </summary>
        public bool brkHelp = false;
        /// <summary>
        /// Value that column 1 must hold for the lookups in the tick and GetKeypress; because that
        /// same column is the door index, the door moved is door 5.
        /// </summary>
        public int doorNumb = 5;

        /// <summary>
        /// Two tick handlers and two key handlers share the fields above; each one re-reads the ini
        /// row itself.
        /// </summary>
        public ChopShopExample5() {
            this.Tick += new EventHandler(ChopShopExample_Tick);
            this.Tick += new EventHandler(PressKeyBrake);
            this.KeyDown += new GTA.KeyEventHandler(ChopShopExample_KeyDown);
            this.KeyDown += new GTA.KeyEventHandler(GetKeypress);
        }
        /// <summary>
        /// Refreshes the brake flags from the game key on every tick while the player is in a
        /// vehicle whose row has "1" in column 10.
        /// </summary>
        void PressKeyBrake(object sender, EventArgs e) {
            if (Player.Character.isInVehicle()) { //exit if player isn't in a vehicle
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = this.ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); //Door number and ".ini" file path
                if (vehLine != "NADA") { //exits if the spcific vehicle isn't supported
                    var DoorSettings = vehLine.Split(',');
                    // Both flags follow the key on every tick, so they are true only while it is
                    // held; with column 9 set to "1" the state is also printed on screen.
                    if (Game.isGameKeyPressed((GameKey)1091)) {
                        this.itBreaks = true;
                        this.brakePressed = true;
                        if (DoorSettings[9] == "1") {
                            Game.DisplayText("Bremse: " + this.brakePressed.ToString());
                        }
                    }
                    else {
                        this.itBreaks = false;
                        this.brakePressed = false;
                        if (DoorSettings[9] == "1") {
                            Game.DisplayText("Bremse: " + this.brakePressed.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// NumPad0 toggles automatic mode and NumPad8 shows diagnostics; both look up rows by
        /// column 10 rather than by door number.
        /// </summary>
        void ChopShopExample_KeyDown(object sender, GTA.KeyEventArgs e) {
            switch (e.Key) {
                //Switches to temporarily open/close the door manually
                case Keys.NumPad0:
                    // Toggled before the vehicle check, so the mode also flips while on foot.
                    this.bOn = !this.bOn;
                    if (this.Player.Character.isInVehicle()) {
                        string state;
                        Vehicle veh = Player.Character.CurrentVehicle;
                        // A keyT of 10 makes ReadSettings ignore the "1" passed here and require
                        // column 10 to be "1".
                        vehLine = this.ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA") {
                            var DoorSettings = vehLine.Split(',');
                            if (DoorSettings[9] == "1") {
                                // state only feeds the on-screen text: the mode flag when column 9
                                // is "1", otherwise the raw row.
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | " + "INI Line: " + vehLine.Replace(",",", "));
                            }
                        }
                    }
                    break;
                case Keys.NumPad8:
                    if (this.Player.Character.isInVehicle()) {
                        string state;
                        Vehicle veh = Player.Character.CurrentVehicle;
                        vehLine = this.ReadSettings(veh.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini");
                        state = vehLine;
                        if (vehLine != "NADA") {
                            var DoorSettings = vehLine.Split(',');
                            if (DoorSettings[9] == "1") {
                                state = bOn.ToString();
                                Game.DisplayText("Speed: " + veh.Speed + " State: " + state + " | " + "INI Line: " + vehLine.Replace(",",", ") + " | ");
                            }
                            else {
                                // Shows only the model hash when display is off or no row matches;
                                // that hash is the value to put in column 0 of a new row.
                                Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString());
                            }
                        }
                        else {
                            Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString());
                        }
                    }
                break;
            }
        }

        /// <summary>
        /// Manual open and close for rows whose column 1 equals doorNumb; column 6 must be "1", and
        /// manual control needs automatic mode off or column 19 set to "1".
        /// </summary>
        void GetKeypress(object sender, GTA.KeyEventArgs e) {

            if (this.Player.Character.isInVehicle()) { 
                Vehicle veh = Player.Character.CurrentVehicle;
                vehLine = this.ReadSettings(veh.Model.Hash.ToString(), 1, this.doorNumb.ToString(), "./scripts/moveDoors.ini"); //Door number and ".ini" file path
                if (vehLine != "NADA") { //exits if the spcific vehicle isn't supported
                    var DoorSettings = vehLine.Split(',');
                    if (DoorSettings[6] == "1") { //If script "off" exit
                        if (!this.bOn || DoorSettings[19] == "1") {
                            // && binds tighter than ||, so this reads as the open key in column 4,
                            // or, when column 14 is "1", the close key in column 5 as well.
                            if (e.Key.ToString() == DoorSettings[4] || DoorSettings[14] == "1" && e.Key.ToString() == DoorSettings[5]) { //Open Key Pressed...
                                int intDoor = Convert.ToInt32(DoorSettings[1]);
                                // With slowdown, the door starts at one step of column 11 and
                                // grows by that step; a step of 1.5 writes 1.5, 3.0, 4.5 and so
                                // on, 20 ms apart.
                                float doorAngle = float.Parse(DoorSettings[11], CultureInfo.InvariantCulture);
                                if (DoorSettings[12] == "1") { //SLOWDOWN
                                    // The loop ends when the game reports the door fully open, or
                                    // after 251 writes (about 5 s); either way Open() leaves the
                                    // door open.
                                    for (int cnt = 0; !veh.Door((VehicleDoor)intDoor).isFullyOpen; cnt++) {
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                        doorAngle = doorAngle + float.Parse(DoorSettings[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).isFullyOpen) {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            if (DoorSettings[14] == "1") {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                        if (cnt >= 250) {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            if (DoorSettings[14] == "1") {
                                                bOpen = true;
                                            }
                                            break;
                                        }
                                    }
                                }
                                else {
                                    veh.Door((VehicleDoor)intDoor).Open();
                                    if (DoorSettings[14] == "1") {
                                        bOpen = true;
                                    }
                                }
                            }
                            // bOpen lets a single key press open and then close the door, which
                            // makes column 14 an auto-close option.
                            if (e.Key.ToString() == DoorSettings[5] || this.bOpen) { // Close Key pressed...
                                door = Convert.ToInt32(DoorSettings[1]);
                                float closeSpeed = float.Parse(DoorSettings[2], CultureInfo.InvariantCulture);
                                // Column 2 is the highest speed at which manual closing is
                                // allowed; column 14 set to "1" skips that check.
                                if (veh.Speed <= closeSpeed || DoorSettings[14] == "1") {
                                    if (DoorSettings[14] == "1") {
                                        // Column 15 is a delay in whole seconds; 3 becomes a 3000
                                        // ms wait before closing.
                                        int delay = int.Parse(DoorSettings[15]) * 1000;
                                        Wait(delay);
                                    }
                                    if (DoorSettings[12] == "1") { //SLOWDOWN
                                        // Slow close starts from the current angle and lowers it
                                        // by the column 11 step, for at most 151 steps.
                                        float doorAngle = veh.Door((VehicleDoor)door).Angle;
                                        for (int cnt = 0; cnt <= 150; cnt++) {
                                            Wait(20);
                                            veh.Door((VehicleDoor)door).Angle = doorAngle;
                                            doorAngle = doorAngle - float.Parse(DoorSettings[11], CultureInfo.InvariantCulture);
                                            // Closes once the angle is within one step of zero;
                                            // for example, from 30 with a step of 2 it writes 30,
                                            // 28, …, then closes after the angle 2 is written.
                                            if (veh.Door((VehicleDoor)door).Angle <= float.Parse(DoorSettings[11], CultureInfo.InvariantCulture)) {
                                                veh.Door((VehicleDoor)door).Close();
                                                if (DoorSettings[14] == "1") {
                                                    bOpen = false;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else {
                                        veh.Door((VehicleDoor)door).Close();
                                        if (DoorSettings[14] == "1") {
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
        /// The door, speeds and behaviour flags all come from the row whose column 1 equals
        /// doorNumb; column 7 must be "1" for anything to move.
        /// </summary>
        void ChopShopExample_Tick(object sender, EventArgs e) { ///Automatically open/close door based on speed
            if (this.bOn) {
                if (this.Player.Character.isInVehicle()) { 
                    Vehicle veh = Player.Character.CurrentVehicle;
                    vehLine = this.ReadSettings(veh.Model.Hash.ToString(), 1, this.doorNumb.ToString(), "./scripts/moveDoors.ini"); //Door number and ".ini" file path
                    if (vehLine != "NADA") { //exits if the spcific vehicle isn't supported
                        var DoorSettings = vehLine.Split(',');
                        int intDoor = Convert.ToInt32(DoorSettings[1]);
                        // Column 2 is the open threshold and column 3 the close threshold; speeds
                        // between the two thresholds leave the door where the earlier branches put
                        // it.
                        float openSpeed = float.Parse(DoorSettings[2], CultureInfo.InvariantCulture);
                        float closeSpeed = float.Parse(DoorSettings[3], CultureInfo.InvariantCulture);                        
                        if (DoorSettings[7] == "1") { //If script "on" open and close door...
                            if (veh.Speed >= openSpeed) {                        
                                // A zero or near-zero column 13 or 21 falls back to 200, so an
                                // empty setting of 0 still gives a usable target angle and brake
                                // step.
                                if (float.Parse(DoorSettings[13], CultureInfo.InvariantCulture) <= 0.0001) {
                                    oeffnWinkl = Convert.ToString(200f);
                                }
                                else {
                                    oeffnWinkl = DoorSettings[13];
                                }
                                if (float.Parse(DoorSettings[21], CultureInfo.InvariantCulture) <= 0.0001) {
                                    brakeSpeed = Convert.ToString(200f);
                                }
                                else {
                                    brakeSpeed = DoorSettings[21];
                                }
                                float doorAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                if (DoorSettings[12] == "1") { //SLOWDOWN
                                    // Raises the door from its current angle by the column 11 step
                                    // until it reaches the target angle; if it is already past the
                                    // target, the loop does not run and keepRais is left
                                    // unchanged.
                                    for (int cnt = 0; veh.Door((VehicleDoor)intDoor).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); cnt++) {                                
                                        Wait(20);
                                        keepRais = doorAngle;
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;                            
                                        doorAngle = doorAngle + float.Parse(DoorSettings[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) {
                                            break;
                                        }
                                        // A cap of 251 steps ends the loop with Open() when the
                                        // target is never reached.
                                        if (cnt >= 250) {
                                            veh.Door((VehicleDoor)intDoor).Open();
                                            break;
                                        }
                                        
                                    }
                                    brkHelp = false;
                                    // Braking needs the held key (itBreaks) and column 8 set to
                                    // "1"; the door is then opened further by brakeSpeed per step.
                                    if (this.itBreaks && DoorSettings[8] == "1") {
                                        float brakeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                        // Stops when the game reports the door fully open, when
                                        // the angle reaches 359, or after 351 steps, when Open()
                                        // is forced.
                                        for (int cnt = 0; veh.Door((VehicleDoor)intDoor).Angle <= 250; cnt++) {
                                            Wait(20);
                                            veh.Door((VehicleDoor)intDoor).Angle = brakeAngle;
                                            brakeAngle = brakeAngle + float.Parse(brakeSpeed, CultureInfo.InvariantCulture); //Right, this is how fast the door shall open (value above 1 = faster. Below = slower)
                                            if (veh.Door((VehicleDoor)intDoor).isFullyOpen) {
                                                break;
                                            }
                                            if (veh.Door((VehicleDoor)intDoor).Angle >= 359) {
                                                break;
                                            }
                                            if (cnt >= 350) {
                                                veh.Door((VehicleDoor)intDoor).Open();
                                                break;
                                            }
                                        }
                                        // Column 20 sets the force along the vehicle's own Y axis;
                                        // its sign chooses the direction of the push.
                                        float brakeForce = float.Parse(DoorSettings[20], CultureInfo.InvariantCulture);
                                        Vector3 force = new Vector3(0.0f, brakeForce, 0.0f);
                                        veh.ApplyForceRelative(force);
                                        // brkHelp stays true across ticks until one of the
                                        // lowering loops below the open speed clears it.
                                        brkHelp = true; //Brake was applied So we need to Do something
                                    }
                                    else {
                                        if (brkHelp) {
                                            float brakeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                            for (int cnt = 0; veh.Door((VehicleDoor)intDoor).Angle > 0; cnt++) {
                                                Wait(20);
                                                veh.Door((VehicleDoor)intDoor).Angle = brakeAngle;
                                                brakeAngle = brakeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!veh.Door((VehicleDoor)intDoor).isOpen) {
                                                    break;
                                                }
                                                if (cnt >= 350) {
                                                    veh.Door((VehicleDoor)intDoor).Close();
                                                    break;
                                                }
                                            }
                                            brkHelp = false;
                                        }
                                        // When not braking, the door goes back to the angle last
                                        // reached by the opening loop.
                                        veh.Door((VehicleDoor)intDoor).Angle = keepRais;
                                    }
                                }
                                else {
                                    // Without slowdown the door is opened in one call, with no
                                    // target angle or brake handling.
                                    veh.Door((VehicleDoor)intDoor).Open();
                                }
                            }
                            else {
                                // Below the open speed, a door that was pushed open by braking is
                                // lowered by brakeSpeed steps until the game reports it no longer
                                // open.
                                if (DoorSettings[8] == "1") {
                                    if (brkHelp) {
                                        float brakeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                        for (int cnt = 0; veh.Door((VehicleDoor)intDoor).Angle > 0; cnt++) {
                                            Wait(20);
                                            veh.Door((VehicleDoor)intDoor).Angle = brakeAngle;
                                            brakeAngle = brakeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                            if (!veh.Door((VehicleDoor)intDoor).isOpen) {
                                                break;
                                            }
                                            // After 351 steps Close() is forced, so the loop
                                            // cannot run without end.
                                            if (cnt >= 350) {
                                                veh.Door((VehicleDoor)intDoor).Close();
                                                break;
                                            }
                                        }
                                        brkHelp = false;
                                    }
                                }
                            }
                            // At or below column 3's speed the door is closed; because this check
                            // follows the open branch, a close speed at or above the open speed
                            // makes the same tick open and then close.
                            if (veh.Speed <= closeSpeed) {    
                                if (DoorSettings[12] == "1") { //SLOWDOWN
                                    float doorAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                    // First lowers by the column 11 step, at most 151 times; once
                                    // the angle is within one step of zero, the inner loop
                                    // finishes the close with brakeSpeed steps.
                                    for (int cnt = 0; cnt <= 150; cnt++) {
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = doorAngle;
                                        doorAngle = doorAngle - float.Parse(DoorSettings[11], CultureInfo.InvariantCulture);
                                        if (veh.Door((VehicleDoor)intDoor).Angle <= float.Parse(DoorSettings[11], CultureInfo.InvariantCulture)) {
                                            float brakeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                            for (int cntr = 0; veh.Door((VehicleDoor)intDoor).Angle > 0; cntr++) {
                                                Wait(20);
                                                veh.Door((VehicleDoor)intDoor).Angle = brakeAngle;
                                                brakeAngle = brakeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!veh.Door((VehicleDoor)intDoor).isOpen) {
                                                    break;
                                                }
                                                if (cntr >= 350) {
                                                    veh.Door((VehicleDoor)intDoor).Close();
                                                    break;
                                                }
                                            }
                                            // Ends the outer slow close after the inner loop, so
                                            // the two loops do not keep lowering in turn.
                                            break;
                                        }
                                    } 
                                }
                                else {
                                    // Without slowdown the close uses brakeSpeed as its step; with
                                    // the default 200, a door at 60 is set to 60 and then to -140
                                    // on the next step.
                                    float brakeAngle = veh.Door((VehicleDoor)intDoor).Angle;
                                    for (int cnt = 0; veh.Door((VehicleDoor)intDoor).Angle > 0; cnt++) {
                                        Wait(20);
                                        veh.Door((VehicleDoor)intDoor).Angle = brakeAngle;
                                        brakeAngle = brakeAngle - float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (!veh.Door((VehicleDoor)intDoor).isOpen) {
                                            break;
                                        }
                                        if (cnt >= 350) {
                                            veh.Door((VehicleDoor)intDoor).Close();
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
        /// Scans the file from the top and returns the first line whose column 0 equals key and
        /// whose column keyT equals which1, or equals "1" when keyT is 10; otherwise it returns
        /// "NADA".
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath) {
            this.lineValue = "no";
            this.keyValue = "NADA";
            // The file is opened again on every call, so edits to the ini take effect on the next
            // tick; if the file is missing, FileStream throws inside the calling handler.
            using (FileStream fileIn = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read)) {
                using (StreamReader input = new StreamReader(fileIn)) {
                    bool found = false;
                    while (((this.line = input.ReadLine()) != null) && !found) {
                        string verification;
                        // Skips lines starting with "#" and lines too short to have column keyT;
                        // callers index up to column 21, so matching rows need at least 22 fields.
                        if (!this.line.StartsWith("#") && this.line.Split(',').Length > keyT) {
                            var vehData = this.line.Split(',');
                            string colValue;
                            if (keyT == 10) {
                                colValue = vehData[10];
                                verification = "1";
                            } else {
                                colValue = vehData[keyT];
                                verification = which1;
                            }
                            // Only the first match is returned; a later duplicate row for the same
                            // hash and column value is never seen.
                            if ((vehData[0] == key) && (colValue == verification)) {
                                this.keyValue = this.line;
                                found = true;
                                input.Close();
                                break;
                            }
                            // Keeps the result at "NADA" until a line matches, so a scan with no
                            // match returns the sentinel that every caller tests for.
                            this.keyValue = "NADA";
                            found = false;
                        }
                    }
                    input.Close();
                }
            }
            return this.keyValue;
        }
        
    }

}
