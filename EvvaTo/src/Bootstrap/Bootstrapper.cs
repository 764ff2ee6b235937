using System;
using Autofac;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using Joystix_Pro.TexterClasses;
using Joystix_Pro_Communication;
using Joystix_Pro_Communication.Interface;
using Joystix_Pro_Communication.Services;
using SlimDX;

namespace EvvaTo.Bootstrap
{
    /// <summary>
    /// Builds the two containers the splash screens keep in Globals. Every registration is a single
    /// instance, so state set during start-up is what the views read later.
    /// </summary>
    public class Bootstrapper
    {
        /// <summary>
        /// The stix provider and the serializers it reads and writes files with.
        /// </summary>
        public IContainer InitializeUtilitiesContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterType<ProJsonSerializer>().As<IProSerializer>().SingleInstance();
            builder.RegisterType<DirectorySerializerService>().As<IDirectorySerializerService>().SingleInstance();
            builder.RegisterType<StixProvider>().As<IStixProvider>().SingleInstance();
            return builder.Build();
        }

        /// <summary>
        /// The controller service with its texter, idle timeout and key/mouse simulation, the
        /// sign-in and metric services, and the web service they share.
        /// </summary>
        public IContainer InitializeContainer(Stik stik, ThumbSticks texterColorStick, ThumbSticks texterTextStick, int texterHeight, int texterWidth, Vector2 texterPosition, TimeSpan inactivityTimeout, ILogger logger, IWebService webService)
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(logger).As<ILogger>();
            builder.RegisterInstance(webService).As<IWebService>();
            builder.RegisterType<MetricService>().As<IMetricService>().SingleInstance();
            builder.RegisterType<AuthenticationService>().As<IAuthenticationService>().SingleInstance();
            builder.RegisterType<SimulateKeyboardAndMouse>().As<ISimulateKeyboardAndMouse>().SingleInstance();
            builder.Register(c => new TexterService(new TexterInfo
            {
                ColorThumbStick = texterColorStick,
                TextThumbStick = texterTextStick,
                Height = texterHeight,
                Width = texterWidth,
                Position = texterPosition
            })).As<ITexterService>().SingleInstance();
            builder.Register(c => new Joystix_Pro.GenericClasses.Timeout(inactivityTimeout)).As<ITimeout>().SingleInstance();
            builder.Register(c => new JoystixProService(c.Resolve<ISimulateKeyboardAndMouse>(), c.Resolve<ITexterService>(),
                    c.Resolve<ITimeout>(), c.Resolve<ILogger>(), c.Resolve<IWebService>(), c.Resolve<IMetricService>(), stik.MouseThumbStick))
                .As<IJoystixProService>().SingleInstance();
            return builder.Build();
        }
    }
}
