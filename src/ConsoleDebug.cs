using System;

namespace SillyText
{
    /// <summary>
    /// A class that writes debug text to the command line
    /// </summary>
     public class ConsoleDebug : IDoDebug
    {

        //put a message, if someone wants to know...
        public void PutMessage( string message )
        {
            // Write adds no newline, so successive messages run together on one line.
            Console.Write( message );
        }
        public void PutMessageLine(string message)
        {
            Console.WriteLine( message );
        }


        /// <summary>
        /// These flags are only stored here; nothing in this class reads them.
        /// </summary>
        bool testActive;
        bool triggerActive;
        public bool TestActive
        {
            get
            {
                return testActive;
            }
            set
            {
                testActive = value;
            }
        }
        public bool TriggerActive
        {
            get
            {
                return triggerActive;
            }
            set
            {
                triggerActive = value;
            }
        }
    }
}
