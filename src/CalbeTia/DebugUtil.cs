/*
 * Static helpers that log through Unity's logger with an optional tag, time code sections, and
 * list the texture formats the device supports. Every Log variant, warnings and errors included,
 * goes through Debug.logger.Log, so the tag text is the only mark of severity.
 */
using System;
using System.IO;

using UnityEngine;

namespace CalbeTia
{
    //--------------------------------------------
    public class DebugUtil
    {
        public static bool outputConsole;

        public static bool enableElapsedTime = false;

        /// <summary>
        /// Path of output.log under Application.persistentDataPath; DeleteLogFile removes that
        /// file.
        /// </summary>
        public static string LogFile
        {
            get
            {
                return Path.Combine(UnityEngine.Application.persistentDataPath, "output.log");
            }
        }

        public static void LogInfo(object message)
        {
            Log(message, "info");
        }

        public static void LogWarning(object message)
        {
            Log(message, "warning");
        }

        public static void LogError(object message)
        {
            Log(message, "error");
        }

        /// <summary>
        /// An empty tag adds no prefix; tag "info" with message "ready" logs "[info] : ready". A
        /// null message throws when ToString is called on it.
        /// </summary>
        public static void Log(object message, string tag = "")
        {
            if(tag != string.Empty)
            {
                tag = "[" + tag + "] : ";
            }
            Debug.logger.Log(tag + message.ToString());
        }


        public static void DeleteLogFile()
        {
            File.Delete(LogFile);
        }

        /// <summary>
        /// Has the shape of Unity's log callback; the message and stack trace are logged as two
        /// untagged entries, and logType is ignored.
        /// </summary>
        public static void HandleLog(string logMessage, string stackTrace, LogType logType)
        {
            Log(logMessage, string.Empty);
            Log(stackTrace, string.Empty);
        }

        public static void DumpSupportedTexture()
        {
            string message = "Support Texture Format\n";
            TextureFormat[] formats = (TextureFormat[])Enum.GetValues(typeof(TextureFormat));
            foreach (TextureFormat format in formats)
            {
                // A format for which SupportsTextureFormat throws is left out of the list instead
                // of ending the dump.
                try
                {
                    message += string.Format("  {0} : {1}\n", format, UnityEngine.SystemInfo.SupportsTextureFormat(format));
                }
                catch (Exception)
                {
                }
            }

            LogInfo(message);
        }

        /// <summary>
        /// Logs only when enableElapsedTime is set; e.g. message "load" 12.5 ms after t logs "load
        /// : elapsed time = 12.5ms" under the given tag.
        /// </summary>
        public static void ElapsedTime(DateTime t, string tag, string message = "")
        {
            if (!enableElapsedTime)
            {
                return;
            }

            if (message != string.Empty)
            {
                message += " : ";
            }
            Debug.logger.Log(tag, string.Format("{0}elapsed time = {1}ms", message, (DateTime.Now - t).TotalMilliseconds));
        }
    }

}
