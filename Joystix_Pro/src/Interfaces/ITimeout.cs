using System;
using Joystix_Pro.GenericClasses;

namespace Joystix_Pro.Interfaces
{
    public interface ITimeout
    {
        event Timeout.TimedOutDelegate TimedOut;
        event Timeout.ReactivatedDelegate Reactivated;
        void MarkActivity(DateTime currentDate);
    }
}
