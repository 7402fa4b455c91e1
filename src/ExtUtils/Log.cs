namespace ExtUtils
{
    using System;
    using System.IO;

    /// <summary>
    /// diagnostic log of the program (written only in diagnostic mode)
    /// </summary>
    public static class Log
    {
        // log file, null when nothing is to be written
        private static string _fileName;

        /// <summary>
        /// choose the log file; without diagnostic mode nothing is written
        /// </summary>
        /// <param name="diagnostic">is diagnostic mode on</param>
        /// <param name="fileName">the name of the log file</param>
        public static void Prepare(bool diagnostic, string fileName)
        {
            _fileName = diagnostic ? fileName : null;
        }

        /// <summary>
        /// append a line with date, time and text; never throws (called from catch blocks)
        /// </summary>
        /// <param name="text">text to be logged</param>
        public static void Add(string text)
        {
            if (_fileName == null)
                return;

            try
            {
                File.AppendAllText(_fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
