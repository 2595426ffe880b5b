using GTA;
using GTA.Native;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Test
{
    /// <summary>
    /// Moves one configured door of the player's vehicle, using rows from ./scripts/moveDoors.ini.
    /// A door moves either on a key press or when the vehicle's speed crosses thresholds. Every
    /// handler reads the file again, so changes to it apply on the next tick or key press.
    /// </summary>
    class ChopShopExample : Script
    {
        #region Ints
        /// <summary>
        /// Door index from the last key close. The tick handler uses its own local index instead.
        /// </summary>
        public int door = 0;
        #region Bools
        private bool bOpen = false;//true,false;
        public bool brakePressed = false;//true,false;
        public bool brkHelp = false;// true, false; 
        #endregion
        #region String lines
        private string vehLine;//chamar linha do veículo;
        public string keyValue;//"Abrit a porta desejada";
        public string lineValue;//"Não funcionar mais todas as portas";
        public string line;//Janela ru;

        /// <summary>
        /// The angle last written while ramping a door open. It is written back after a brake boost
        /// ends, so the door returns to the angle the ramp reached.
        /// </summary>
        public float keepRais;
        #endregion
        /// <summary>
        /// Target opening angle as text, taken from column 13, or 200 when that column is 0 or
        /// less.
        /// </summary>
        public string oeffnWinkl;
        /// <summary>
        /// Angle step per 20 ms for brake lifting and lowering, as text. It is set from column 21
        /// (or 200) only when a speed-driven open runs, so it stays "200" until then.
        /// </summary>
        public string brakeSpeed = "200";
        #endregion

        public bool bOn = true; //Ligar/desligar script e Segurança;
        /// <summary>
        /// Written by PressKeyBrake on every tick; read by the speed-driven door logic.
        /// </summary>
        public bool itBreaks = false; // leave this false !
        /// <summary>
        /// Column 1 of a row must equal this value for the tick and key handlers to use it, so this
        /// script only drives rows whose door column is "0".
        /// </summary>
        public int doorNumb = 0;

        /// <summary>
        /// Tick handlers run in subscription order, so ChopShopExample_Tick reads itBreaks as
        /// PressKeyBrake left it on the previous tick.
        /// </summary>
        public ChopShopExample()
        {
            this.Tick += new EventHandler(ChopShopExample_Tick);
            this.Tick += new EventHandler(PressKeyBrake);
            this.KeyDown += new KeyEventHandler(ChopShopExample_KeyDown);
            this.KeyDown += new KeyEventHandler(GetKeypress);
        }

        /// <summary>
        /// Copies the backward key into itBreaks and brakePressed on each tick. This only happens
        /// for vehicles that have a row with column 10 set to "1"; otherwise both keep their last
        /// values.
        /// </summary>
        private void PressKeyBrake(object sender, EventArgs e)
        {
        if (Player.Character.isInVehicle()) { // Act if player is in vehicle
            var playerCar = Player.Character.CurrentVehicle; // Get players current vehicle and make it accessible
            // For a column 10 lookup the which1 argument is ignored: the row must hold "1" there,
            // whatever its door column.
            vehLine =  ReadSettings(playerCar.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); // Get Ini Data for this Spec Veículo
                    if (vehLine != "NADA") { // Veículo make to'r parte of list of doors will open, if not press can't do nothing
                        string[] vehicleDoor = vehLine.Split(','); // Create array divided by , Every , a new part of array
                        if (GTA.Game.isGameKeyPressed(GameKey.MoveBackward)) { // if brake key is pressed set Braking TRUE
                            itBreaks = true;
                            brakePressed = true;
                            // Column 9 turns on the on-screen debug text.
                            if (vehicleDoor[9] == "1") // only if we return the door after brake
                                GTA.Game.DisplayText("Bremse: " + brakePressed);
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
        /// Clears the brake flags when a key whose name is "Down" is reported.
        /// </summary>
        private void ReleaseKeyBrake(object sender, KeyEventArgs e)
        {

            if (Player.Character.isInVehicle())
            { // Act if player is in vehicle
                var playerCar = Player.Character.CurrentVehicle; // Get players current vehicle and make it accessible
                vehLine = ReadSettings(playerCar.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); // Get Ini Data for this Spec Veículo
                if (vehLine != "NADA")
                { // Veículo make to'r parte of list of doors will open, if not press can't do nothing
                    string[] vehicleDoor = vehLine.Split(','); // Create array divided by , Every , a new part of array

                    // Handle brake release
                    if (e.Key.ToString().Trim() == "Down") // if release 1 Keyboard set Braking False equal foot off the brake
                    {
                        itBreaks = false;
                        brakePressed = false;
                        if (vehicleDoor[9] == "1") // only if we return the door after brake
                            GTA.Game.DisplayText("Bremse: " + brakePressed);
                    }
                }
            }
        }


        /// <summary>
        /// NumPad0 toggles the speed-driven mode. NumPad8 shows the current row or, when there is
        /// none, the model hash that column 0 is matched against.
        /// </summary>
        private void ChopShopExample_KeyDown(object sender, KeyEventArgs e)
        {//DO NOT MODIFY THIS (UNLESS IS NECESARI)
            string state;
            switch (e.Key)
            {
                case System.Windows.Forms.Keys.NumPad0:
                    // Toggled before the vehicle check, so the key works on foot too, and the text
                    // below shows the new state.
                    bOn = !bOn;
                    if (Player.Character.isInVehicle())
                    {
                        // Act if player is in vehicle
                        var playerCar = Player.Character.CurrentVehicle; // Get players current vehicle and make it accessible
                        vehLine = ReadSettings(playerCar.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); // Get Ini Data for this Spec Veículo
                        state = vehLine;
                        if (vehLine != "NADA") // Veículo make to'r parte of list of doors will open, if not press can't do nothing
                        {
                            string[] vehicleDoor = vehLine.Split(','); // Create array divided by , Every , a new part of array
                            if (vehicleDoor[9] == "1") // only if we return the door after close
                            {
                                state = bOn.ToString();
                                GTA.Game.DisplayText("Speed: " + playerCar.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", "));
                            }
                        }
                    }
                    break;

                case System.Windows.Forms.Keys.NumPad8:
                    if (Player.Character.isInVehicle())
                    {
                        // Act if player is in vehicle
                        var playerCar = Player.Character.CurrentVehicle; // Get players current vehicle and make it accessible
                        vehLine = ReadSettings(playerCar.Model.Hash.ToString(), 10, "1", "./scripts/moveDoors.ini"); // Get Ini Data for this Spec Veículo
                        state = vehLine;
                        if (vehLine != "NADA") // Veículo make to'r parte of list of doors will open, if not press can't do nothing
                        {
                            string[] vehicleDoor = vehLine.Split(','); // Create array divided by , Every , a new part of array
                            if (vehicleDoor[9] == "1") // only if we return the door after close
                            {
                                state = bOn.ToString();
                                // The second argument is the display time in milliseconds: 30000
                                // is 30 s.
                                GTA.Game.DisplayText("Speed: " + playerCar.Speed + " State: " + state + " | INI Line: " + vehLine.Replace(",", ", ") + " | ", 30000); // display text
                            }
                            else
                            {
                                // Shows the model hash, the value a row's column 0 is compared
                                // with.
                                GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 30000); // display text
                            }
                        }
                        else {
                            GTA.Game.DisplayText(Player.Character.CurrentVehicle.Model.Hash.ToString(), 30000); // display text
                        }
                        
                    }
                    break;

            }
        }

        /// <summary>
        /// Key-driven opening and closing. It runs only when column 6 is "1" and either the
        /// speed-driven mode is off or column 19 is "1". Key names in columns 4 and 5 are compared
        /// with the Keys enum name, case-sensitive, e.g. "NumPad5".
        /// </summary>
        private void GetKeypress(object sender, KeyEventArgs e)
        {//NAO BARULHO MOTOR / NAO TRUQUE RODAS
            if (Player.Character.isInVehicle())
            {
                // Act if player is in vehicle
                var playerCar = Player.Character.CurrentVehicle; // Get players current vehicle and make it accessible
                vehLine = ReadSettings(playerCar.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini"); // Get Ini Data for this Spec Veículo
                if (vehLine != "NADA") // Veículo make to'r parte of list of doors will open, if not press can't do nothing
                {
                    string[] vehicleDoor = vehLine.Split(','); // Create array divided by , Every , a new part of array
                    if (vehicleDoor[6] == "1") // If we can open door directly without any servifce , open door !
                    {
                        if (!bOn | vehicleDoor[19] == "1") // When script is off or vehicle can open with other speed
                        {
                            // & binds tighter than |, so this reads: open key pressed, or same-key
                            // mode (column 14) together with the close key.
                            if (e.Key.ToString() == vehicleDoor[4] | vehicleDoor[14] == "1" & e.Key.ToString() == vehicleDoor[5]) // When door open, another speed will close door, or another key
                            {
                                // Column 1 is cast to VehicleDoor. Column 11 is the angle added
                                // every 20 ms and must use '.' as decimal point, whatever the
                                // system locale.
                                int intAbrir = Convert.ToInt32(vehicleDoor[1]); // convert the string to int door number
                                float openAngle = float.Parse(vehicleDoor[11], CultureInfo.InvariantCulture);
                                if (vehicleDoor[12] == "1") // If true, open door progressive
                                {
                                    // Ends when the door reports fully open, or after 250 steps
                                    // (about 5 s) by forcing Open().
                                    for (float i = 0; !playerCar.Door((GTA.VehicleDoor)intAbrir).isFullyOpen; i++) // open all door incremental, to avoid clipping anomal
                                    {
                                        // Wait gives the game 20 ms between steps, so the movement
                                        // is visible; this handler does not return until the loop
                                        // ends.
                                        Wait(20);
                                        playerCar.Door((VehicleDoor)intAbrir).Angle = openAngle;
                                        openAngle += float.Parse(vehicleDoor[11], CultureInfo.InvariantCulture);
                                        if (playerCar.Door((GTA.VehicleDoor)intAbrir).isFullyOpen) // if full Open, Open Door one more time
                                        {
                                            playerCar.Door((GTA.VehicleDoor)intAbrir).Open();
                                            if (vehicleDoor[14] == "1") // If we use same key for close, we need true here
                                            {
                                                // Setting bOpen makes the close block below run
                                                // during this same key press.
                                                bOpen = true; // Set the bolean true
                                            }
                                            break;
                                        }
                                        if (i >= 250) // if open steps get 250, open door
                                        {
                                            playerCar.Door((GTA.VehicleDoor)intAbrir).Open();
                                            if (vehicleDoor[14] == "1") // If we use same key for close, we need to know if the door is true to close else we only open
                                            {
                                                bOpen = true; // Set the bolean true
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                { // If false, open door at once
                                    playerCar.Door((GTA.VehicleDoor)intAbrir).Open(); // OPEN EXIT
                                    if (vehicleDoor[14] == "1") // If we use same key for close, we need true here
                                    {
                                        bOpen = true; // Set the bolean true
                                    }
                                }
                            }
                            // In same-key mode bOpen is already true after an open, so one press
                            // opens the door, waits column 15 seconds, then closes it.
                            if (e.Key.ToString() == vehicleDoor[5] | bOpen) // When door is close for close with another key
                            {
                                door = Convert.ToInt32(vehicleDoor[1]); // convert the string to int door number
                                float fltSpeed = float.Parse(vehicleDoor[2], CultureInfo.InvariantCulture); // convert the string to float
                                // Same-key mode skips the speed limit in column 2. Otherwise
                                // closing needs the vehicle speed at or below that limit.
                                if (playerCar.Speed <= fltSpeed | vehicleDoor[14] == "1") // if car speed is lower that acceptable
                                {
                                    if (vehicleDoor[14] == "1") // If we use same key for close, we need false here
                                    {
                                        // Column 15 holds whole seconds, parsed with the current
                                        // culture: "3" waits 3000 ms, and "1.5" throws
                                        // FormatException.
                                        int delay = int.Parse(vehicleDoor[15]) * 1000; // * 1000 To Ms
                                        Wait(delay);
                                    }
                                    if (vehicleDoor[12] == "1") // If true, close door progressive
                                    {
                                        float closeAngle = playerCar.Door((VehicleDoor)door).Angle;
                                        // At most 151 steps, about 3 s. If the stop angle is not
                                        // reached by then, the door stays where the loop left it.
                                        for (float i = 0; i <= 150; i++) // close door incremental, to avoid clipping anomal
                                        {
                                            Wait(20);
                                            playerCar.Door((VehicleDoor)door).Angle = closeAngle;
                                            closeAngle -= float.Parse(vehicleDoor[11], CultureInfo.InvariantCulture);
                                            // Stops within one step of zero, because the next
                                            // subtraction would go below it; Close() then shuts
                                            // the door. Example: start 40, step 2.5 gives angle
                                            // 2.5 on the 16th step.
                                            if (playerCar.Door((GTA.VehicleDoor)door).Angle <= float.Parse(vehicleDoor[11], CultureInfo.InvariantCulture)) // if full CLose, CLose Door one more time
                                            {
                                                playerCar.Door((GTA.VehicleDoor)door).Close();
                                                if (vehicleDoor[14] == "1") // If we use same key for close, we need true here
                                                {
                                                    bOpen = false; // Set the bolean false
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    { // If false, close door instantly
                                        playerCar.Door((GTA.VehicleDoor)door).Close(); // close door, if we open with same key we need this function 
                                        if (vehicleDoor[14] == "1") // If we use same key for close, we need false here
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
        /// Speed-driven mode, active while bOn is set and column 7 is "1". At or above the column 2
        /// speed it opens the door, and while braking it lifts the door further when column 8 is
        /// "1". At or below the column 3 speed it lowers the door. Reaching the open speed reads
        /// columns 13 and 21, so the row needs at least 22 fields or an IndexOutOfRangeException is
        /// thrown.
        /// </summary>
        private void ChopShopExample_Tick(object sender, EventArgs e)
        {
            //DO NOT MODIFY THIS (UNLESS IS NECESARI)

            if (bOn) // Activation from script
            {
                if (Player.Character.isInVehicle()) // Act if player is in vehicle
                {
                    var playerCar = Player.Character.CurrentVehicle; // Get players current vehicle and make it accessible
                    vehLine = ReadSettings(playerCar.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini"); // Get Ini Data for this Spec Veículo
                    if (vehLine != "NADA") // Veículo make to'r parte of list of doors will open, if not press can't do nothing
                    {
                        string[] vehicleDoor = vehLine.Split(','); // Create array divided by , Every , a new part of array
                        int intAbrir = Convert.ToInt32(vehicleDoor[1]); // convert the string to int door number
                        float fltSpeed = float.Parse(vehicleDoor[2], CultureInfo.InvariantCulture); // convert the string to float
                        float fltSpeed2 = float.Parse(vehicleDoor[3], CultureInfo.InvariantCulture); // convert the string to float

                        if (vehicleDoor[7] == "1") // if true, close version mode
                        {
                            if (playerCar.Speed >= fltSpeed) // if actual speed reached the opening speed
                            {
                                // Enhancement 9/7/2016 if no values rolled in check required addition rotations 
                                if (float.Parse(vehicleDoor[13], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    // 200f formats as "200" in any culture, so the invariant parse
                                    // below reads it back.
                                    oeffnWinkl = (200f).ToString();     // Null Rad
                                }
                                else
                                {
                                    oeffnWinkl = vehicleDoor[13];
                                }
                                // Enhancement 9/7/2016 if no values rolled in check required addition rotations 
                                if (float.Parse(vehicleDoor[21], CultureInfo.InvariantCulture) <= 0.0001)
                                {
                                    brakeSpeed = (200f).ToString();     // Null Rad
                                }
                                else
                                {
                                    brakeSpeed = vehicleDoor[21];
                                }

                                // The ramp starts from the current angle, so a door that is
                                // already partly open only moves further.
                                float openDoorVal = playerCar.Door((GTA.VehicleDoor)intAbrir).Angle; // Get the Value were the door need to open

                                if (vehicleDoor[12] == "1")
                                { // Open Progressive
                                    // Runs while the door is at or below the target. Example: step
                                    // 2.5 from 0 to 200 takes 81 steps, about 1.6 s; the 250-step
                                    // check caps it at about 5 s.
                                    for (float i = 0; playerCar.Door((GTA.VehicleDoor)intAbrir).Angle <= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture); i++) // open all door incremental, to avoid clipping anomal
                                    {
                                        Wait(20);
                                        // Stored before the step is added, so keepRais ends as the
                                        // last angle actually written.
                                        keepRais = openDoorVal;
                                        playerCar.Door((VehicleDoor)intAbrir).Angle = openDoorVal;
                                        openDoorVal += float.Parse(vehicleDoor[11], CultureInfo.InvariantCulture);
                                        if (playerCar.Door((GTA.VehicleDoor)intAbrir).Angle >= float.Parse(oeffnWinkl, CultureInfo.InvariantCulture)) // if open angle reached, stop
                                        {
                                            break;
                                        }
                                        if (i >= 250) // if open steps get 250, open door
                                        {
                                            playerCar.Door((GTA.VehicleDoor)intAbrir).Open();
                                            break;
                                        }
                                    }
                                    brkHelp = false; // sisse ava door lahti veel
                                    // itBreaks comes from PressKeyBrake on the previous tick.
                                    if (itBreaks && vehicleDoor[8] == "1") // If Is advanced braking are TRUE
                                    {
                                        float brakeAngle = playerCar.Door((VehicleDoor)intAbrir).Angle; // get door angle that will close with braking RAIS of TRUNK etc
                                        // Lifts by the brake step while the angle is 250 or less.
                                        // It stops early when the door reports fully open, at 359,
                                        // or after 350 steps (about 7 s), which forces Open().
                                        for (float i = 0; playerCar.Door((GTA.VehicleDoor)intAbrir).Angle <= 250; i++) // open more from achieve max openness auto from > xxx Over 0 >>
                                        {
                                            Wait(20);
                                            playerCar.Door((VehicleDoor)intAbrir).Angle = brakeAngle;
                                            brakeAngle += float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                            if (playerCar.Door((GTA.VehicleDoor)intAbrir).isFullyOpen)
                                            {
                                                break;
                                            }

                                            if (playerCar.Door((GTA.VehicleDoor)intAbrir).Angle >= 359) // untill bone open
                                            {
                                                break;
                                            }

                                            if (i >= 350)
                                            {//help go till max
                                                playerCar.Door((GTA.VehicleDoor)intAbrir).Open();
                                                break;
                                            }
                                        }

                                        // Column 20 is a push along the vehicle's own Y axis,
                                        // applied once on every braking tick above the open speed.
                                        float brakeForce = float.Parse(vehicleDoor[20], CultureInfo.InvariantCulture); // get jump force vehicles max- low - high
                                        Vector3 force = new Vector3(0.0f, brakeForce, 0.0f);
                                        playerCar.ApplyForceRelative(force);
                                        // Marks that the boost raised the door, so the next tick
                                        // without braking lowers it first.
                                        brkHelp = true; // sisse ava door lahti
                                    }
                                    else // If Is advanced braking are FALSE
                                    {
                                        // Lowers by the brake step until the door reports not
                                        // open, or for at most 350 steps; the keepRais assignment
                                        // below then puts it back at the ramp angle.
                                        if (brkHelp) // if help is TRUE lahti avati me peaks panema X aje peale et ta sulgeks
                                        {
                                            float doorAngle = playerCar.Door((VehicleDoor)intAbrir).Angle; // get door angle that will close
                                            for (float i = 0; playerCar.Door((GTA.VehicleDoor)intAbrir).Angle > 0; i++) // back down angle
                                            {
                                                Wait(20);
                                                playerCar.Door((VehicleDoor)intAbrir).Angle = doorAngle;
                                                doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                                if (!playerCar.Door((GTA.VehicleDoor)intAbrir).isOpen)
                                                {
                                                    break;
                                                }
                                                if (i >= 350)
                                                {//help go till max
                                                    playerCar.Door((GTA.VehicleDoor)intAbrir).Close();
                                                    break;
                                                }

                                            }
                                            brkHelp = false; // Reset Help Brake
                                        }
                                        // Runs on every tick without braking above the open speed,
                                        // holding the door at the angle the ramp last wrote.
                                        playerCar.Door((GTA.VehicleDoor)intAbrir).Angle = keepRais;
                                    }
                                }

                                else
                                {
                                    playerCar.Door((VehicleDoor)intAbrir).Open(); // Open Exit
                                }
                            }
                            else
                            {
                                // Below the open speed, a boosted door is lowered only while
                                // column 8 is still "1".
                                if (vehicleDoor[8] == "1") // If Is advanced braking are TRUE
                                {
                                    if (brkHelp) // if help is TRUE lahti avati me peaks panema X aje peale
                                    {
                                        float doorAngle = playerCar.Door((VehicleDoor)intAbrir).Angle; // get door angle that will close with braking RAIS of TRUNK etc
                                        for (float i = 0; playerCar.Door((GTA.VehicleDoor)intAbrir).Angle > 0; i++) // back down angle
                                        {
                                            Wait(20);
                                            playerCar.Door((VehicleDoor)intAbrir).Angle = doorAngle;
                                            doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);

                                            if (!playerCar.Door((GTA.VehicleDoor)intAbrir).isOpen)
                                            {
                                                break;
                                            }
                                            if (i >= 350)
                                            {//help go till max
                                                playerCar.Door((GTA.VehicleDoor)intAbrir).Close();
                                                break;
                                            }
                                        }
                                        brkHelp = false; // Reset Help Brake
                                    }
                                }
                            }

                            // Checked on its own, not as an else of the opening branch.
                            if (playerCar.Speed <= fltSpeed2) // if actual speed is under the closing speed
                            {
                                if (vehicleDoor[12] == "1")
                                { // Close Progressive
                                    float closeAngle = playerCar.Door((GTA.VehicleDoor)intAbrir).Angle; //Get the angle the door starts closing from
                                    // Steps down by column 11. Once within one step of zero, it
                                    // hands over to the brake-step loop, which lowers the door
                                    // until it reports not open.
                                    for (float i = 0; i <= 150; i++) // close door incremental, to avoid clipping anomal
                                    {
                                        Wait(20);
                                        playerCar.Door((GTA.VehicleDoor)intAbrir).Angle = closeAngle;
                                        closeAngle -= float.Parse(vehicleDoor[11], CultureInfo.InvariantCulture); // Back Angle
                                        if (playerCar.Door((GTA.VehicleDoor)intAbrir).Angle <= float.Parse(vehicleDoor[11], CultureInfo.InvariantCulture)) // if full Close, Close Door one more time
                                        {
                                            float doorAngle = playerCar.Door((VehicleDoor)intAbrir).Angle; // get door angle that will close with braking RAIS of TRUNK etc
                                            for (float ii = 0; playerCar.Door((GTA.VehicleDoor)intAbrir).Angle > 0; ii++) // back down angle
                                            {
                                                Wait(20);
                                                playerCar.Door((VehicleDoor)intAbrir).Angle = doorAngle;
                                                doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                                if (!playerCar.Door((GTA.VehicleDoor)intAbrir).isOpen)
                                                {
                                                    break;
                                                }
                                                if (ii >= 350)
                                                {//help go till max
                                                    playerCar.Door((GTA.VehicleDoor)intAbrir).Close();
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {//doeni ei ole sama korda
                                    // Non-progressive rows still close gradually, stepping by
                                    // brakeSpeed instead of column 11.
                                    float doorAngle = playerCar.Door((VehicleDoor)intAbrir).Angle; // get door angle that will close
                                    for (float i = 0; playerCar.Door((GTA.VehicleDoor)intAbrir).Angle > 0; i++) // back down angle
                                    {
                                        Wait(20);
                                        playerCar.Door((VehicleDoor)intAbrir).Angle = doorAngle;
                                        doorAngle -= float.Parse(brakeSpeed, CultureInfo.InvariantCulture);
                                        if (!playerCar.Door((GTA.VehicleDoor)intAbrir).isOpen)
                                        {
                                            break;
                                        }
                                        if (i >= 350)
                                        {//help go till max
                                            playerCar.Door((GTA.VehicleDoor)intAbrir).Close();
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
        /// Returns the first row whose column 0 equals key and whose column keyT equals which1, or
        /// "NADA" when no row matches. Lines starting with '#' and lines with keyT or fewer fields
        /// are skipped. With keyT 10 the expected value is always "1".
        /// </summary>
        private string ReadSettings(string key, int keyT, String which1, string iniFilePath)
        {
            // Functiona Duty: Comandar Todos do Ficheiro de Configuração
            // Argumentos Portas: Chave; Valor da Chave; Valor 2 ; Localização do Ficheiro; ???
            lineValue = "no";
            keyValue = "NADA";
            // FileMode.Open throws FileNotFoundException when the file is absent. The file is
            // opened again on every call, including every tick.
            using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))

            using (StreamReader reader = new StreamReader(fs))
            {
                bool found = false;
                while ((line = reader.ReadLine()) != null && !found)
                {
                    // Attempt to filter all ini entries
                    if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                    {
                        // Only take non-commented lines
                        string[] vehData = line.Split(',');
                        string colValue = null;
                        string verification = null;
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
                            reader.Close();
                            break;
                        }
                        else
                        {
                            // Reset on each miss, so the return value holds a line only after a
                            // match.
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
