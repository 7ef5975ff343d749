using System.Threading;

namespace StopnGo
{
    /// <summary>
    /// Waits the trial period of an unregistered copy, then reports the suspended process ID.
    /// </summary>
    public class clsHelper
    {
        public delegate void TimeIsGone(int id);
        public event TimeIsGone TimeEvent;

        // how long an unregistered copy keeps a process suspended, in milliseconds
        const int TrialPeriod = 10000;

        private int _id;

        public clsHelper(int id)
        {
            _id = id;
        }

        public void Go()
        {
            Thread.Sleep(TrialPeriod);
            if (TimeEvent != null)
                TimeEvent(_id);
        }
    }
}
