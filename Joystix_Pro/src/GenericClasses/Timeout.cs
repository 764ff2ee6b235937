using Joystix_Pro.Interfaces;
using System;

namespace Joystix_Pro.GenericClasses {
	public class Timeout : ITimeout {
		public delegate void TimedOutDelegate(DateTime lastMarked);
		public event TimedOutDelegate TimedOut;
		public delegate void ReactivatedDelegate();
		public event ReactivatedDelegate Reactivated;

		protected void OnReactivated() {
			if (Reactivated != null) {
				Reactivated();
			}
		}

		protected void OnTimedOut(DateTime lastMarked) {
			if (TimedOut != null) {
				TimedOut(lastMarked);
			}
		}


		protected TimeSpan _TimeOut;
		protected DateTime _LastActivity;
		protected bool _TimedOut;
		protected System.Threading.Timer _TimeoutCheck;


		public Timeout(TimeSpan timeOut) {
			_TimeOut = timeOut;
			_LastActivity = DateTime.UtcNow;
			// Checks at once, then every second, so a timeout is noticed up to a second after it
			// is reached.
			_TimeoutCheck = new System.Threading.Timer(TimeoutCheck, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));
		}


		/// <summary>
		/// Compared against DateTime.UtcNow, so currentDate is expected in UTC; Reactivated fires
		/// only after a timeout.
		/// </summary>
		public void MarkActivity(DateTime currentDate) {
			_LastActivity = currentDate;
			if (_TimedOut) {
				_TimedOut = false;
				_TimeoutCheck = new System.Threading.Timer(TimeoutCheck, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));
			
				OnReactivated();
			}
		}


		protected void TimeoutCheck(object state) {
			if ((DateTime.UtcNow - _LastActivity) >= _TimeOut) {
				// Disposing the timer stops further checks, so TimedOut fires once per idle
				// period. The flag is set only afterwards, so a MarkActivity that sees it
				// creates a timer this callback no longer disposes.
				if (_TimeoutCheck != null) {
					_TimeoutCheck.Dispose();
					_TimeoutCheck = null;
				}
				_TimedOut = true;
				OnTimedOut(_LastActivity);
			}
		}
	}
}
