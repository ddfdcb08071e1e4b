/*
 * Log record types that AnalyticsManager stores and uploads; each level adds one public field to
 * the shared user, version, device, fps and timestamp fields.
 */
using System;

namespace PELTARO
{
    [Serializable]
    public class PELTARO_LoggerBase
    {
        public string userId;
        public string version;
        public string deviceType;
        public float fps;
        public DateTime timeStamp;
    }

    [Serializable]
    public class PELTARO_Logger : PELTARO_LoggerBase
    {
        public string content;
    }

    [Serializable]
    public class PELTARO_LoggerTransaction : PELTARO_Logger
    {
        public float paygrid;
    }
}
