/*
 * A static, single-session logger that appends text entries to one file and can echo them to the
 * console. Open records the path, writes a start banner and rolls the file over once it passes 1
 * MiB. Only a successful banner write sets _isOpen. Every Write overload clears and refills the
 * one shared _buffer, echoes it when console output is on and appends it to the file only while
 * _isOpen is set, so each call must finish before the next begins. Close writes a footer through
 * Write and then resets all state, and later writes reach nowhere until Open runs again.
 */
using System;
using System.IO;
using System.Text;

namespace ApiSup.Models
{
    public static class Logger
    {
        private static string _logFile;
        private static bool _isConsole;
        private static bool _isOpen;
        /// <summary>
        /// Scratch space reused by every method. Each method starts by setting Length to 0.
        /// </summary>
        private static StringBuilder _buffer = new StringBuilder(1024);

        public static bool Open(string logFilePath, bool consoleOutput = false)
        {
            _buffer.Length = 0;
            _buffer.AppendLine(
                "▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼");
            _buffer.AppendFormat("[{0}] Logging session started.{1}", DateTime.Now, Environment.NewLine);
            _buffer.AppendLine(
                "_______________________________________________________________________________________________");

            _logFile = logFilePath;
            _isConsole = consoleOutput;

            // The banner is echoed before any file work, so it appears on the console even when
            // the file cannot be written.
            if (_isConsole)
                Console.Write(_buffer);

            if (File.Exists(logFilePath))
            {
                try
                {
                    long fileSize;
                    // The file is opened read-only only to learn its size. The stream is closed
                    // before the copy below touches the file.
                    using (FileStream fStreamRead = File.Open(_logFile, FileMode.Open, FileAccess.Read))
                    {
                        fileSize = fStreamRead.Length;
                    }

                    // 1MB = 1048576 bytes
                    if (fileSize > 1048576)
                    {
                        var name = Path.GetFileNameWithoutExtension(logFilePath);
                        var ext = Path.GetExtension(logFilePath);
                        var folder = Path.GetDirectoryName(Path.GetFullPath(_logFile));

                        int max = 0;

                        // Finds the highest number already used by rolled-over files that share
                        // the base name.
                        var files = Directory.GetFiles(folder, name + "*");
                        foreach (var file in files)
                        {
                            // Starts at the character just before the extension and walks back
                            // over digits. For "app.log" and the file "app3.log", number becomes
                            // "3". For the base file itself, number is "" and TryParse leaves num
                            // at 0.
                            var current = file.Length - ext.Length - 1;

                            while (char.IsNumber(file[current]))
                                current--;

                            var numberStr = file.Substring(current + 1);
                            var number = numberStr.Substring(0, numberStr.Length - ext.Length);

                            int num = 0;
                            int.TryParse(number, out num);

                            if (max < num)
                                max = num;
                        }

                        // The next free number: with app3.log the highest, the copy goes to
                        // app4.log, and with only app.log present it goes to app1.log.
                        max++;

                        var newFileName = folder + "\\" + name + max.ToString() + ext;

                        // Copying and then truncating, rather than moving, keeps the original path
                        // in place for the append below. Any failure during rollover is swallowed
                        // and logging continues with the large file.
                        File.Copy(_logFile, newFileName, true);
                        File.WriteAllText(_logFile, string.Empty);
                    }
                }
                catch
                {
                }
            }


            try
            {
                // A failure here leaves _isOpen false, so later entries still reach the console
                // but never the file.
                File.AppendAllText(_logFile, _buffer.ToString(), Encoding.UTF8);
                _isOpen = true;
            }
            catch (Exception e)
            {
                _isOpen = false;
                if (_isConsole) Console.WriteLine("Writting to log failed: {0}", e.Message);
            }

            return _isOpen;
        }


        public static void Write(Exception ex)
        {
            // ToString includes the exception type, message and stack trace, and the entry gets a
            // timestamp.
            Write(ex.ToString(), false);
        }

        /// <summary>
        /// For example, ("Run", {"a","b"}) logs "Run Started with params: a, b", and an empty array
        /// logs "... None". The trailing ", " is cut by shortening Length by 2.
        /// </summary>
        public static void Write(string message, string[] args, bool noTimeStamp = false)
        {
            var builder = new StringBuilder(message + " Started with params: ");
            foreach (var arg in args)
            {
                builder.Append(arg);
                builder.Append(", ");
            }

            if (args.Length != 0)
                builder.Length -= 2;
            else
                builder.Append("None");

            Write(builder.ToString(), noTimeStamp);
        }

        public static void Write(string text, bool noTimeStamp = false)
        {
            _buffer.Length = 0;

            if (noTimeStamp)
                _buffer.AppendLine(text);
            else
                _buffer.AppendFormat("[{0}] {1}{2}", DateTime.Now, text, Environment.NewLine);

            if (_isConsole)
                Console.Write(_buffer);

            try
            {
                if (_isOpen)
                    File.AppendAllText(_logFile, _buffer.ToString(), Encoding.UTF8);
            }
            catch (Exception e)
            {
                if (_isConsole) Console.WriteLine("Writting to log failed: {0}", e.Message);
            }
        }

        public static void Write(string message, string description)
        {
            _buffer.Length = 0;
            // Writes the message, then the description tab-indented on its own line, then a
            // divider.
            _buffer.AppendFormat("[{0}] {1}: {2}", DateTime.Now, message, Environment.NewLine);
            _buffer.AppendFormat("\t{0}{1}", description, Environment.NewLine);
            _buffer.AppendLine("   -------------------------------");

            if (_isConsole)
                Console.Write(_buffer);

            try
            {
                if (_isOpen)
                    File.AppendAllText(_logFile, _buffer.ToString(), Encoding.UTF8);
            }
            catch (Exception e)
            {
                if (_isConsole) Console.WriteLine("Writting to log failed: {0}", e.Message);
            }
        }

        public static void Write(string file, int line, string text, string exceptionMessage = null)
        {
            _buffer.Length = 0;
            _buffer.AppendFormat("[{0}] {1} at line {2}: {3}{4}", DateTime.Now, file, line, text, Environment.NewLine);
            // Only null skips the exception block; an empty string still prints it with a blank
            // body.
            if (exceptionMessage != null)
            {
                _buffer.AppendLine("   ------ Exception message ------");
                _buffer.AppendFormat("\t{0}{1}", exceptionMessage, Environment.NewLine);
                _buffer.AppendLine("   -------------------------------");
            }

            if (_isConsole)
                Console.Write(_buffer);

            try
            {
                if (_isOpen)
                    File.AppendAllText(_logFile, _buffer.ToString(), Encoding.UTF8);
            }
            catch (Exception e)
            {
                if (_isConsole) Console.WriteLine("Writting to log failed: {0}", e.Message);
            }
        }

        public static void Close()
        {
            // The footer lines go through Write, so they reach the file only if the session is
            // open. The reset below also turns off console echo.
            Write("_______________________________________________________________________________________________",
                true);
            Write("Logging session closed.", false);
            Write(
                "▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲▲",
                true);

            _buffer.Length = 0;
            _logFile = null;
            _isConsole = false;
            _isOpen = false;
        }

        public static bool IsOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; }
        }
    }
}
