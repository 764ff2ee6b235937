using System;
using System.Diagnostics;
using System.Threading;
using Joystix_Pro.Interfaces;

namespace Joystix_Pro.Services
{
    /// <summary>
    /// Runs Poll on a dedicated background thread until polling stops or Poll throws.
    /// </summary>
    public class PollingService : IDisposable
    {
        private IProController _ProController;
        public event Interfaces.ControllerStateItemsEventDelegates.OnControllerLost OnControllerLost;
        private bool _ControllerPolling;
        private TimeSpan _PollingTime;
        private Thread _PollingThread;
        private ILogger _Logger;

        public PollingService(IProController proController, ILogger logger)
        {
            _Logger = logger;
            // Checked after the logger is stored, so a null logger is accepted but a null
            // controller throws.
            if (proController == null)
            {
                throw new ArgumentException("ProController is null");
            }
            _ProController = proController;
        }

        public void StartPolling(TimeSpan pollingTime)
        {
            _ControllerPolling = true;
            _PollingTime = pollingTime;
            // A fresh thread per call; calling StartPolling twice ends the earlier thread's loop
            // after its current Poll, since it is no longer the polling thread.
            _PollingThread = new Thread(PollController) { Priority = ThreadPriority.AboveNormal };
            _PollingThread.Start();
        }

        public void StopPolling()
        {
            // Read once: the polling thread's own StopPolling may clear the field meanwhile.
            var pollingThread = _PollingThread;
            if (pollingThread == null)
            {
                return;
            }

            // Abort is skipped while the thread is Running; such a loop ends after its current
            // Poll, since it is no longer the polling thread.
            if (pollingThread.ThreadState != System.Threading.ThreadState.Running)
            {
                pollingThread.Abort();
            }
            _PollingThread = null;
        }

        private void PollController()
        {
            try
            {
                while (_ControllerPolling && _PollingThread == Thread.CurrentThread)
                {
                    _ProController.Poll();
                    Thread.Sleep(_PollingTime);
                }
            }
            catch (ThreadAbortException)
            {
                // Just let the thread drop dead.
            }
            catch (Exception e)
            {
                // A failing Poll ends the loop; errors whose message is "NoAggregate" are not
                // logged, and none are logged under a debugger.
                if (!Debugger.IsAttached && e.Message != "NoAggregate")
                {
                    _Logger.Log(e.ToString());
                }
                Console.WriteLine(e);
                StopPolling();
                // Clearing the flag before raising guarantees OnControllerLost fires at most once
                // per start.
                if (OnControllerLost != null && _ControllerPolling)
                {
                    _ControllerPolling = false;
                    OnControllerLost();
                }
            }
        }

        /// <summary>
        /// Raises OnControllerLost if polling was still active, so disposing reports the controller
        /// as lost.
        /// </summary>
        public void Dispose()
        {
            StopPolling();
            if (OnControllerLost != null && _ControllerPolling)
            {
                _ControllerPolling = false;
                OnControllerLost();
            }
        }
    }
}
