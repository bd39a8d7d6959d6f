using UnityEngine;

namespace JalvaTia
{
    public class Log
    {
        /// <summary>
        /// Logs an error.
        /// </summary>
        public static void E(string message)
        {
            Debug.LogError(message);
        }
    }
}
