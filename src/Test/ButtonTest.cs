/*
 * Flips an on/off flag whenever NumPad0 is pressed and shows the resulting mode on screen. It also
 * offers two file helpers: one reads a whole file into bytes, and one looks up a comma-separated
 * settings line. ReadSettings keeps its scan state in the public fields keyValue, lineValue and
 * line, so each call overwrites whatever the previous call left there.
 */
using System;
using System.IO;
using GTA;

namespace Test
{
    class ButtonTest : Script
    {


        /// <summary>
        /// Starts false, so the first NumPad0 press sets it true and shows MANUAL.
        /// </summary>
        private bool bOn;//Ligação de NADA
        public string keyValue; //"NADA";
        public string lineValue;//"no";
        public string line;//"";

        

        private byte[] loadFile(String path)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] buffur = new byte[fs.Length];
            // A single Read call fills the buffer, and the length is converted to int, so a file
            // longer than int.MaxValue bytes makes Convert.ToInt32 throw.
            fs.Read(buffur, 0, Convert.ToInt32(fs.Length));
            fs.Close();
            fs.Dispose();

            return buffur;
        }


        public ButtonTest()
        {
            this.KeyDown += new KeyEventHandler(ButtonSwitch_KeyDown);
        }


        private void ButtonSwitch_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Forms.Keys.NumPad0:
                    bOn = !bOn;
                    // The second argument is the display time in milliseconds, so each message
                    // stays for 30 seconds.
                    if (!bOn) GTA.Game.DisplayText("EPM: AUTO", 30000);
                    if (bOn) GTA.Game.DisplayText("EPM: MANUAL", 30000);
                    break;
            }

        }
        /// <summary>
        /// Returns the first line whose field 0 equals key and whose field keyT equals which1, or
        /// "NADA" when nothing matches. When keyT is 10, which1 is ignored and field 10 must be
        /// "1". Example: key "5", keyT 1, which1 "0" matches "5,0,x".
        /// </summary>
        public string ReadSettings(string key, int keyT, String which1, string iniFilePath)
        {
            // Functiona Duty: Comandar Todos do Ficheiro de Configuração
            // Argumentos Portas: Chave; Valor da Chave; Valor 2 ; Localização do Ficheiro; ???
            lineValue = "no";
            keyValue = "NADA";
            // FileMode.Open throws if the file is missing.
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
