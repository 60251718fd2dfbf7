using UnityEngine;
using System.IO;
using System.Text;

namespace belvolor.LogSystem
{
    /// <summary>
    /// Collects the messages to save in memory; nothing reaches log.txt until WriteLogToFile runs.
    /// </summary>
    public class LogManager
    {

        private static bool m_IsLog = true;
        private static bool isAndroid = false;
        public static string logFile = "log.txt";
        public static string path = Application.persistentDataPath + "/" + logFile;
        public static StringBuilder sb = new StringBuilder();

        public static void InitLog()
        {
            if (File.Exists(path))
            {
                // The file is read in only while the buffer is still empty; after that the
                // in-memory copy is kept.
                if (sb.Length > 0)
                {
                    return;
                }
                StreamReader sr = new StreamReader(path, Encoding.Default);
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    sb.Append(line + "\r\n");
                }
                sr.Close();
                sr.Dispose();
            }
        }

        /// <summary>
        /// Each message goes to the Unity console and, when savelog is true, to the buffer, ending in
        /// CRLF.
        /// </summary>
        public static void OnLog(string msg, bool savelog =true )
        {
            if (m_IsLog)
            {
                InitLog();
                Debug.Log(msg);
                if (savelog)
                {
                    sb.Append(msg + "\r\n");
                }
            }
        }
        //写日志文件 
        public static void WriteLogToFile()
        {
            // The buffer begins with the earlier file contents loaded by InitLog, also when nothing
            // was logged this session, so the whole log replaces the file.
            InitLog();
            FileStream fs = new FileStream(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.WriteLine(sb.ToString());
            sw.Flush();
            sw.Close();
            fs.Close();
        }

        public static void OnLogWarning(string msg, bool savelog = true)
        {
            if (m_IsLog)
            {
                InitLog();
                Debug.LogWarning(msg);
                if (savelog)
                {
                    sb.Append(msg + "\r\n");
                }
            }
        }
        public static void OnLogError(string msg, bool savelog = true)
        {
            if (m_IsLog)
            {
                InitLog();
                Debug.LogError(msg);
                if (savelog)
                {
                    sb.Append(msg + "\r\n");
                }
            }
        }

    }
}
