/*
 * A disposable controller reader, refreshed with separate minimum change values for the left and
 * right sticks.
 */
using System;

namespace Joystix_Pro.Interfaces
{
    public interface IControllerState : IDisposable
    {
        #region Methods

        void UpdateState(float minChangeValueLeft, float minChangeValueRight);

        void ChangeTexterMode(bool inTexterMode);

        #endregion
    }
}
