/*
 * Logs any exception that reaches the WPF dispatcher to a dated file written directly in the
 * common application data Joystix Pro\Stix Studio folder, not in its Logs subfolder.
 */
using Joystix_Pro_Communication;
using Joystix_Pro_Communication.Services;
using System;
using System.Windows;

namespace Stix_Studio
{
    public partial class App
    {
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Handled is never set, so WPF still treats the exception as unhandled after logging.
            new Joystix_Pro.Services.FileLogger(
                 System.IO.Path.Combine(
                     System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                 , "Joystix Pro"
                 , "Stix Studio")
                 , $"StixStudio{DateTime.Now.ToString("yyyy-MM-dd")}.txt")).Log(e.Exception.ToString());
        }
    }
}
