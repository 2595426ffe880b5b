/*
 * Plays a propeller sound whose pitch follows vehicle speed while the player sits in a vehicle
 * that has a row in moveDoors.ini. On each tick the first handler finds that row through
 * ReadSettings. When field 23 is "3", it copies prop.wav with speed×100 added to the WAV header's
 * sample rate and saves the copy as temp.wav. The second handler, subscribed after it, reads
 * temp.wav back, plays it and then pauses the script for a second, so it plays whatever rate was
 * last written. Both handlers share the vehLine field and the temp.wav file.
 */
using System;
using System.IO;
using System.Media;
using System.Windows.Forms;
using GTA;
using GTA.Native;


namespace EPM_v1_6
{
    class EPMSound : GTA.Script
    {
        /// <summary>
        /// Holds the settings row matched for the current vehicle, or "NADA" when there is none.
        /// </summary>
        private string vehLine;
        public string keyValue;
        public string lineValue;
        public string line;
        public bool stopIt;
        public string bOn = "Auto";
        public bool itBreaks = false;
        public bool brakePressed = false;
        public bool brkHelp = false;
        /// <summary>
        /// Value that column 1 of a settings row must equal for ReadSettings to match it.
        /// </summary>
        public int doorNumb = 4;
        public int myKeyWatch = 0;
        public bool downForce = false;
        public bool propS = false;
        public bool isSoundPlaying = false;


        public EPMSound()
        {
            this.Tick += new EventHandler(PlanePropellerS_Tick);
            this.Tick += new EventHandler(SoundAction);
        }

        private void PlanePropellerS_Tick(object sender, EventArgs e)
        {

            // Sets a 1 ms tick interval, which affects both handlers because they share this Tick
            // event.
            Interval = 1;


            if (Player.Character.isInVehicle())
            {

                var v = Player.Character.CurrentVehicle;


                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    var vehInfo = vehLine.Split(',');

                    // Field 23 (the 24th comma-separated value) equal to "3" selects the propeller
                    // effect.
                    if (vehInfo[23] == "3")
                    {
                        //Prop Speed


                        if (!propS)
                        {

                            byte[] propFileBytes = File.ReadAllBytes("./scripts/EPMsounds/prop.wav");



                            // Bytes 24–27 of a standard PCM WAV header hold the sample rate, so
                            // raising it speeds up playback and pitch. For example, a header rate
                            // of 22050 at speed 12.34 gives 22050 + 1234 = 23284.
                            int sampleRate = BitConverter.ToInt32(propFileBytes, 24) + Convert.ToInt32(v.Speed * 100);

                            Array.Copy(BitConverter.GetBytes(sampleRate), 0, propFileBytes, 24, 4);


                            var soundp = new SoundPlayer(new MemoryStream(propFileBytes));

                            try
                            {
                                propS = true;
                                // propS is true only while temp.wav is being written.
                                File.WriteAllBytes("./scripts/EPMsounds/temp.wav", propFileBytes);
                                propS = false;

                            }
                            finally
                            {

                                if (soundp != null) soundp.Dispose();
                            }
                        }



                    }

                }


            }

        }
        private void SoundAction(object sender, EventArgs e)
        {


            if (Player.Character.isInVehicle())
            {

                var v = Player.Character.CurrentVehicle;
                vehLine = ReadSettings(v.Model.Hash.ToString(), 1, doorNumb.ToString(), "./scripts/moveDoors.ini");

                if (vehLine != "NADA")
                {
                    //Prop Speed
                    byte[] tempPropFileBytes = File.ReadAllBytes("./scripts/EPMsounds/temp.wav");

                    int sampleRate = BitConverter.ToInt32(tempPropFileBytes, 24);

                    Array.Copy(BitConverter.GetBytes(sampleRate), 0, tempPropFileBytes, 24, 4);





                    // isSoundPlaying blocks another Play during the one-second Wait below.
                    if (!isSoundPlaying)
                    {
                        var soundp = new SoundPlayer(new MemoryStream(tempPropFileBytes));
                        try
                        {
                            soundp.Play();

                        }
                        finally
                        {
                            if (soundp != null) soundp.Dispose();
                        }

                        isSoundPlaying = true;
                        Wait(1000);

                        isSoundPlaying = false;
                    }




                }

            }



        }

        /// <summary>
        /// Scans a comma-separated file for the first row whose column 0 equals key and whose
        /// column keyT equals which1. It stops at the first match. Besides returning, it overwrites
        /// the shared lineValue, keyValue and line fields.
        /// </summary>
        private string ReadSettings(string key, int keyT, string which1, string iniFilePath)
        {
            lineValue = "no";
            keyValue = "NADA";
            string colValue;

            using (FileStream fs = new FileStream(iniFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(fs))
                {



                    bool found = false;
                    while ((line = reader.ReadLine()) != null && !found)
                    {
                        // Length > keyT guarantees that vehData[keyT] exists, and lines starting
                        // with # are skipped.
                        if (!line.StartsWith("#") && line.Split(',').Length > keyT)
                        {
                            string[] vehData = line.Split(',');

                            // When keyT is 10, the caller's which1 is ignored and column 10 must
                            // equal "1".
                            if (keyT == 10)
                            {
                                colValue = vehData[10];
                                which1 = "1";
                            }
                            else
                            {
                                colValue = vehData[keyT];
                            }

                            // For example, with key "12345", keyT 1 and which1 "4", the row
                            // "12345,4,..." matches, while "12345,2,..." does not.
                            if (vehData[0] == key && colValue == which1)
                            {
                                keyValue = line;
                                found = true;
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
            }

            // Returns the whole matched line, or "NADA" when no row matched, as with an empty
            // file.
            return keyValue;

        }

    }



}
