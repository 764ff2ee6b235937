/*
 * Drives a two-stick on-screen text picker. A service raises thumb-stick events that carry a zone
 * number (0–7 or null) and an angle, and the handlers repaint three things to match: a colour
 * ring, an alphanumeric ring, and eight per-zone inner letter rings. The constructor builds an 8×8
 * character table and bright and dim brushes per zone, then paints every ring once; after that the
 * handlers only change fills, opacity, visibility, label text and font sizes. Each method that
 * touches the UI checks Dispatcher.CheckAccess and, when called from another thread, re-invokes
 * itself synchronously on the UI thread. Stick input reaches this window only after BindService
 * has subscribed the handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Joystix_Pro;
using Joystix_Pro.Services;
using SlimDX;
using Joystix_Pro.Interfaces;

namespace RaldeVex.View.Texter
{
   
    public partial class TexterWindow
    {
        public delegate void On_TexterLetterPress(string texterKey);

        /// <summary>
        /// Inner rings, one per colour zone and indexed like _ZoneColors. FillRings fills them
        /// once, and TransformColorZone shows at most one at a time.
        /// </summary>
        private readonly RingControls.ColorRingFull[] _AlphaColorRings;
        /// <summary>
        /// The eight segments of colorRingFull, cached in FillRings so TransformColorZone can
        /// change their opacity by zone index.
        /// </summary>
        private readonly System.Windows.Shapes.Path[] _ColorPaths;
        /// <summary>
        /// Font size the XAML gives colorRingFull.Letter0. FontSizer shrinks labels from this base,
        /// both on colorRingFull and on every inner ring.
        /// </summary>
        private readonly double _DefaultColorRingFontSize;
        /// <summary>
        /// Characters of each colour zone, eight per zone. Row N of _ZoneLetters is copied from
        /// _ZoneNLetters, and FillAlphaRing puts the same arrays on the inner rings.
        /// </summary>
        private readonly string[] _Zone0Letters;
        private readonly string[] _Zone1Letters;
        private readonly string[] _Zone2Letters;
        private readonly string[] _Zone3Letters;
        private readonly string[] _Zone4Letters;
        private readonly string[] _Zone5Letters;
        private readonly string[] _Zone6Letters;
        private readonly string[] _Zone7Letters;
        /// <summary>
        /// Bright brush per zone. Indices 1, 2 and 3 are the shared Gray, Black and White system
        /// brushes; the others are built from hex strings.
        /// </summary>
        private readonly SolidColorBrush[] _ZoneColors;
        /// <summary>
        /// Brushes for a dimmed alphanumeric zone. Only indices 0, 4, 5, 6 and 7 differ from
        /// _ZoneColors, and those are the only indices the FillAlphaZone methods read.
        /// </summary>
        private readonly SolidColorBrush[] _ZoneColorsDim;
        /// <summary>
        /// Table indexed [colour zone, position]; for example [1, 4] is "&amp;" and [6, 6] is the
        /// pound sign. FillColorRingText reads one column of it at a time.
        /// </summary>
        private readonly string[,] _ZoneLetters;
        private double _DefaultAlphaRingFontSize;
        /// <summary>
        /// Set only by BindService and null until then.
        /// </summary>
        private IJoystixProService _JoystixProService;

        public TexterWindow()
        {
            // Every eight-slot array here matches the eight zones of a ring; the later steps in
            // this constructor fill them.
            _AlphaColorRings = new RingControls.ColorRingFull[8];
            _ColorPaths = new System.Windows.Shapes.Path[8];
            // Each zone array must hold at least eight entries, because FillLetters and
            // FillAlphaRing index positions 0 to 7 without checking.
            _Zone0Letters = new[] { "A", "B", "C", "D", "E", "F", "G", "H" };
            _Zone1Letters = new[] { "I", "J", "K", "L", "&", "M", "N", "O" };
            _Zone2Letters = new[] { "P", "Q", "R", "S", "T", ".", "U", "V" };
            _Zone3Letters = new[] { "W", "X", "Y", "Z", "#1", "#2", "#3", "0" };
            _Zone4Letters = new[] { "1", "2", "3", "4", "5", "6", "7", "8" };
            _Zone5Letters = new[] { "9", "!", "?", "$", "=", "/", "+", "-" };
            _Zone6Letters = new[] { ":", ";", ")", "(", "@", "_", "\u00a3", "*" };
            _Zone7Letters = new[] { "<", ">", "[", "]", "{", "}", ",", "'" };
            _ZoneColors = new SolidColorBrush[8];
            _ZoneColorsDim = new SolidColorBrush[8];
            // Filled by FillLetters below, before any stick event can read it.
            _ZoneLetters = new string[8, 8];

            // Creates the named XAML elements that every later step writes to, so it must run
            // before CreateColors' results are applied and before the font sizes are read.
            InitializeComponent();

            // Brushes must exist before FillRings assigns them to segments; calling FillRings
            // first would assign null fills.
            CreateColors();

            // Both stick indicators start hidden. TransformJoystickIndicator shows one once its
            // stick reports a non-null angle.
            ColorBall.ControllerBall.Visibility = Visibility.Hidden;
            AlphaBall.ControllerBall.Visibility = Visibility.Hidden;

            // Read after InitializeComponent so the XAML value is picked up. It must also come
            // before FillRings, because FillAlphaRing sizes the inner-ring letters from it.
            _DefaultColorRingFontSize = colorRingFull.Letter0.FontSize;
            _DefaultAlphaRingFontSize = alphaRingFull.Letter0.FontSize;

            // Builds _ZoneLetters, which FillColorRingText reads on every text-stick event.
            FillLetters();
            FillRings();
        }

        /// <summary>
        /// Tracks IsVisible through TexterWindowClassIsVisibleChanged; nothing else shown here sets
        /// it.
        /// </summary>
        public bool Visible { get; private set; }

        /// <summary>
        /// Subscribes this window's handlers to the colour-stick and text-stick events. Each call
        /// adds the handlers again, and nothing here removes them. The ref parameter is only read.
        /// </summary>
        public void BindService(ref IJoystixProService joystixProService)
        {
            _JoystixProService = joystixProService;
            _JoystixProService.TexterColorThumbStickStateChange += ColorZoneChanged;
            _JoystixProService.TexterTextThumbStickStateChange += TextZoneChanged;
        }

        /// <summary>
        /// Colour stick handler. The zone chooses which colour segment stays opaque and which inner
        /// ring shows, and the degree turns ColorBall. The vector argument is not used.
        /// </summary>
        private void ColorZoneChanged(int? zone, double? degree, Vector2 vector)
        {
            TransformColorZone(zone);
            TransformJoystickIndicator(degree, ref ColorBall.ControllerBall);
        }

        /// <summary>
        /// Text stick handler. The zone dims that alphanumeric zone and loads that column of
        /// _ZoneLetters into colorRingFull, and the degree turns AlphaBall. The three calls touch
        /// different elements, so their order does not change the result.
        /// </summary>
        private void TextZoneChanged(int? zone, double? degree, Vector2 vector)
        {
            TransformAlphaZone(zone);
            FillColorRingText(zone);
            TransformJoystickIndicator(degree, ref AlphaBall.ControllerBall);
        }

        /// <summary>
        /// Rotates the indicator ellipse to the stick angle, or hides it when the angle is null.
        /// Exceptions are written to the console and not rethrown, so a failed update leaves the
        /// ball as it was.
        /// </summary>
        private void TransformJoystickIndicator(double? angle, ref System.Windows.Shapes.Ellipse ellipse)
        {
            try
            {
                // The same method serves both threads: on the UI thread it updates directly,
                // otherwise it re-enters itself through the dispatcher.
                if (Dispatcher.CheckAccess())
                {
                    if (angle != null)
                    {
                        // The sign is flipped because RotateTransform turns clockwise for positive
                        // angles. For example, 90 becomes a rotation of -90, a quarter turn
                        // counter-clockwise.
                        angle = angle * -1;
                        var ballRotate = new RotateTransform { Angle = angle.Value };

                        ellipse.RenderTransform = ballRotate;
                        // The ball becomes visible only after its transform is set, so it never
                        // appears at a stale angle.
                        ellipse.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // A null angle means the stick reports no direction, and the ball
                        // disappears until a new angle arrives.
                        ellipse.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    // Invoke is synchronous, so the calling thread waits until the UI thread has
                    // run the update. A custom delegate type is needed because the method has a
                    // ref parameter, which Action cannot express; the ellipse is passed in the
                    // argument array.
                    Dispatcher.Invoke(new TransformDelegate(TransformJoystickIndicator), angle, ellipse);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Matches TransformJoystickIndicator, including its ref parameter, so it can be used with
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void TransformDelegate(double? angle, ref System.Windows.Shapes.Ellipse ellipse);

        /// <summary>
        /// Highlights one colour zone. With a zone: the alphanumeric ring hides, the chosen segment
        /// stays at opacity 1, the other seven drop to 0.3, and only the matching inner ring shows.
        /// With null: colours are reapplied, every segment returns to opacity 1, the alphanumeric
        /// ring returns, and all inner rings hide.
        /// </summary>
        private void TransformColorZone(int? zone)
        {
            if (Dispatcher.CheckAccess())
            {
                alphaRingFull.Visibility = zone != null ? Visibility.Hidden : Visibility.Visible;

                // Restores the segment fills and Letter2's white text when the colour stick
                // reports no zone.
                if (zone == null) FillColorRings();

                for (int i = 0; i < 8; i++)
                {
                    // A zone outside 0–7 matches no index, so every segment dims and every inner
                    // ring hides.
                    if (zone != null && zone == i)
                    {
                        _ColorPaths[i].Opacity = 1;
                    }
                    else if (zone != null && Math.Abs(_ColorPaths[i].Opacity - 0.3) > 0.00001)
                    {
                        // Opacity is a double, so it is compared with a tolerance; segments
                        // already at 0.3 are left as they are.
                        _ColorPaths[i].Opacity = 0.3;
                    }
                    else if (zone == null)
                    {
                        // With no zone selected, every segment is shown at full strength again.
                        _ColorPaths[i].Opacity = 1;
                    }

                    // Exactly one inner ring is visible when zone is 0–7, and none when zone is
                    // null.
                    if (zone != null && zone == i)
                    {
                        _AlphaColorRings[i].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _AlphaColorRings[i].Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                // Marshals to the UI thread and blocks until the update is done.
                Dispatcher.Invoke(new TransformColorZoneDelegate(TransformColorZone), zone);
            }
        }

        private delegate void TransformColorZoneDelegate(int? zone);

        /// <summary>
        /// With a zone, that zone's five segments switch to dim brushes and white text, while the
        /// other seven zones get bright brushes and black text. With null, all eight zones are
        /// bright. For example, zone 3 calls FillAlphaZone3(true) and the other seven with false.
        /// </summary>
        private void TransformAlphaZone(int? zone)
        {
            if (Dispatcher.CheckAccess())
            {
                if (zone != null)
                {
                    FillAlphaZone0(zone.Value == 0);
                    FillAlphaZone1(zone.Value == 1);
                    FillAlphaZone2(zone.Value == 2);
                    FillAlphaZone3(zone.Value == 3);
                    FillAlphaZone4(zone.Value == 4);
                    FillAlphaZone5(zone.Value == 5);
                    FillAlphaZone6(zone.Value == 6);
                    FillAlphaZone7(zone.Value == 7);
                }
                else
                {
                    // Each method's dim parameter defaults to false, so these calls repaint every
                    // zone in its bright state.
                    FillAlphaZone0();
                    FillAlphaZone1();
                    FillAlphaZone2();
                    FillAlphaZone3();
                    FillAlphaZone4();
                    FillAlphaZone5();
                    FillAlphaZone6();
                    FillAlphaZone7();
                }
            }
            else
            {
                // Re-enters this method on the UI thread; the lambda captures zone.
                Dispatcher.Invoke(new Action(() => TransformAlphaZone(zone)));
            }
        }

        /// <summary>
        /// Shows column zone of _ZoneLetters on colorRingFull, so label k shows the character at
        /// that position in colour zone k. For example, zone 2 gives C, K, R, Y, 3, ?, ) and [. A
        /// zone above 7 indexes past the table and throws, and nothing here catches it.
        /// </summary>
        private void FillColorRingText(int? zone)
        {
            if (Dispatcher.CheckAccess())
            {
                if (zone != null)
                {
                    // Column zone of _ZoneLetters holds one character from each colour zone, so
                    // label k on colorRingFull shows the choice belonging to colour zone k.
                    colorRingFull.Letter0.Content = _ZoneLetters[0, zone.Value];
                    colorRingFull.Letter1.Content = _ZoneLetters[1, zone.Value];
                    colorRingFull.Letter2.Content = _ZoneLetters[2, zone.Value];
                    colorRingFull.Letter3.Content = _ZoneLetters[3, zone.Value];
                    colorRingFull.Letter4.Content = _ZoneLetters[4, zone.Value];
                    colorRingFull.Letter5.Content = _ZoneLetters[5, zone.Value];
                    colorRingFull.Letter6.Content = _ZoneLetters[6, zone.Value];
                    colorRingFull.Letter7.Content = _ZoneLetters[7, zone.Value];

                  
                    // Sizes are recomputed for each label. In the current tables every label has
                    // at most two characters ("#1" is the longest), so FontSizer returns the
                    // default.
                    colorRingFull.Letter0.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[0, zone.Value]);
                    colorRingFull.Letter1.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[1, zone.Value]);
                    colorRingFull.Letter2.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[2, zone.Value]);
                    colorRingFull.Letter3.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[3, zone.Value]);
                    colorRingFull.Letter4.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[4, zone.Value]);
                    colorRingFull.Letter5.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[5, zone.Value]);
                    colorRingFull.Letter6.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[6, zone.Value]);
                    colorRingFull.Letter7.FontSize = FontSizer(_DefaultColorRingFontSize, _ZoneLetters[7, zone.Value]);
                }
                else
                {
                    // When the text stick reports no zone, the labels are blanked; the font sizes
                    // keep their last values.
                    colorRingFull.Letter0.Content = string.Empty;
                    colorRingFull.Letter1.Content = string.Empty;
                    colorRingFull.Letter2.Content = string.Empty;
                    colorRingFull.Letter3.Content = string.Empty;
                    colorRingFull.Letter4.Content = string.Empty;
                    colorRingFull.Letter5.Content = string.Empty;
                    colorRingFull.Letter6.Content = string.Empty;
                    colorRingFull.Letter7.Content = string.Empty;
                }
            }
            else
            {
                Dispatcher.Invoke(new Action(() => FillColorRingText(zone)));
            }
        }

        /// <summary>
        /// e.NewValue holds the new IsVisible value, boxed as a bool.
        /// </summary>
        private void TexterWindowClassIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Visible = (bool)e.NewValue;
        }

        /// <summary>
        /// Fills both brush tables once, from the constructor; index k in each table belongs to
        /// colour zone k.
        /// </summary>
        private void CreateColors()
        {
            // Opacity 1 gives these brushes an alpha of 255.
            _ZoneColors[0] = CombineAlphaAndColorInSolidColorBrush(1, "#FF383831");

            _ZoneColors[1] = Brushes.Gray;

            _ZoneColors[2] = Brushes.Black;

            _ZoneColors[3] = Brushes.White;

            _ZoneColors[4] = CombineAlphaAndColorInSolidColorBrush(1, "#FF616DED");

            _ZoneColors[5] = CombineAlphaAndColorInSolidColorBrush(1, "#FFD33FC4");

            _ZoneColors[6] = CombineAlphaAndColorInSolidColorBrush(1, "#FFE81320");

            _ZoneColors[7] = CombineAlphaAndColorInSolidColorBrush(1, "#FFF9E822");

            // The dim table follows the same index order as the bright one, so FillAlphaZone can
            // swap between them index for index.
            _ZoneColorsDim[0] = CombineAlphaAndColorInSolidColorBrush(1, "#FF1B1B14");

            _ZoneColorsDim[1] = Brushes.Gray;

            _ZoneColorsDim[2] = Brushes.Black;

            _ZoneColorsDim[3] = Brushes.White;

            _ZoneColorsDim[4] = CombineAlphaAndColorInSolidColorBrush(1, "#FF2F3D93");

            _ZoneColorsDim[5] = CombineAlphaAndColorInSolidColorBrush(1, "#FF8E3484");

            _ZoneColorsDim[6] = CombineAlphaAndColorInSolidColorBrush(1, "#FF870A11");

            _ZoneColorsDim[7] = CombineAlphaAndColorInSolidColorBrush(1, "#FF877E1F");
        }

        /// <summary>
        /// Copies the eight _ZoneNLetters arrays row by row, so that _ZoneLetters[i, j] equals
        /// _ZoneiLetters[j].
        /// </summary>
        private void FillLetters()
        {
            for (int i = 0; i < 8; i++)
            {
                string[] array;

                // Picks the source array for row i; with i limited to 0–7, every row comes from
                // one of the zone arrays.
                switch (i)
                {
                    case 0:
                        array = _Zone0Letters;
                        break;
                    case 1:
                        array = _Zone1Letters;
                        break;
                    case 2:
                        array = _Zone2Letters;
                        break;
                    case 3:
                        array = _Zone3Letters;
                        break;
                    case 4:
                        array = _Zone4Letters;
                        break;
                    case 5:
                        array = _Zone5Letters;
                        break;
                    case 6:
                        array = _Zone6Letters;
                        break;
                    case 7:
                        array = _Zone7Letters;
                        break;
                    default:
                        array = new string[1];
                        break;
                }

                // Reads positions 0 to 7 of the chosen array, so each source array must have at
                // least eight entries.
                for (int j = 0; j < 8; j++)
                {
                    _ZoneLetters[i, j] = array[j];
                }
            }
        }

        /// <summary>
        /// Initial painting, in this order: colour ring fills, cached segment references, bright
        /// alphanumeric zones, then the eight inner rings, each hidden and filled with its zone's
        /// brush and characters.
        /// </summary>
        private void FillRings()
        {
            FillColorRings();

            // These references must be cached before any colour-stick event arrives, because
            // TransformColorZone indexes _ColorPaths directly.
            _ColorPaths[0] = colorRingFull.ColorSegment0;
            _ColorPaths[1] = colorRingFull.ColorSegment1;
            _ColorPaths[2] = colorRingFull.ColorSegment2;
            _ColorPaths[3] = colorRingFull.ColorSegment3;
            _ColorPaths[4] = colorRingFull.ColorSegment4;
            _ColorPaths[5] = colorRingFull.ColorSegment5;
            _ColorPaths[6] = colorRingFull.ColorSegment6;
            _ColorPaths[7] = colorRingFull.ColorSegment7;

            // Paints all eight alphanumeric zones in their bright state.
            FillAlphaZone0();
            FillAlphaZone1();
            FillAlphaZone2();
            FillAlphaZone3();
            FillAlphaZone4();
            FillAlphaZone5();
            FillAlphaZone6();
            FillAlphaZone7();

            // The inner rings are cached by zone index so TransformColorZone can switch their
            // Visibility in a loop.
            _AlphaColorRings[0] = alphaRing0;
            _AlphaColorRings[1] = alphaRing1;
            _AlphaColorRings[2] = alphaRing2;
            _AlphaColorRings[3] = alphaRing3;
            _AlphaColorRings[4] = alphaRing4;
            _AlphaColorRings[5] = alphaRing5;
            _AlphaColorRings[6] = alphaRing6;
            _AlphaColorRings[7] = alphaRing7;

            // Hides the ColorRingFullControl inside each inner ring. TransformColorZone toggles
            // the ring's own Visibility, which is a separate property.
            for (var i = 0; i < 8; i++)
                _AlphaColorRings[i].ColorRingFullControl.Visibility = Visibility.Hidden;

            // Ring k gets _ZoneColors[k] and zone k's characters, so the inner ring for a colour
            // zone lists all eight of that zone's characters.
            FillAlphaRing(alphaRing0, _ZoneColors[0], _Zone0Letters);
            FillAlphaRing(alphaRing1, _ZoneColors[1], _Zone1Letters);
            FillAlphaRing(alphaRing2, _ZoneColors[2], _Zone2Letters);
            FillAlphaRing(alphaRing3, _ZoneColors[3], _Zone3Letters);
            FillAlphaRing(alphaRing4, _ZoneColors[4], _Zone4Letters);
            FillAlphaRing(alphaRing5, _ZoneColors[5], _Zone5Letters);
            FillAlphaRing(alphaRing6, _ZoneColors[6], _Zone6Letters);
            FillAlphaRing(alphaRing7, _ZoneColors[7], _Zone7Letters);
        }

        /// <summary>
        /// Paints colorRingFull's eight segments with the bright zone brushes. It runs at start-up
        /// and whenever the colour stick reports no zone.
        /// </summary>
        private void FillColorRings()
        {
            colorRingFull.ColorSegment0.Fill = _ZoneColors[0];
            colorRingFull.ColorSegment1.Fill = _ZoneColors[1];
            colorRingFull.ColorSegment2.Fill = _ZoneColors[2];
            colorRingFull.ColorSegment3.Fill = _ZoneColors[3];
            colorRingFull.ColorSegment4.Fill = _ZoneColors[4];
            colorRingFull.ColorSegment5.Fill = _ZoneColors[5];
            colorRingFull.ColorSegment6.Fill = _ZoneColors[6];
            colorRingFull.ColorSegment7.Fill = _ZoneColors[7];

            // White text for Letter2, the same choice FillAlphaRing makes for the black zone-2
            // brush.
            colorRingFull.Letter2.Foreground = Brushes.White;
        }

        /// <summary>
        /// Zone 0 of the alphanumeric ring uses segments 0–4 and labels 0–4. Its labels are the
        /// position-0 characters of colour zones 4, 5, 6, 7 and 0, and each segment takes the brush
        /// of the zone its label comes from. Dimming swaps in _ZoneColorsDim and white text.
        /// Characters of zones 1–3 never appear on this ring.
        /// </summary>
        private void FillAlphaZone0(bool dim = false)
        {
            if (!dim)
            {
                // Segment order 4, 5, 6, 7, 0 lines up with the label order below: "1", "9", ":",
                // "<", "A".
                alphaRingFull.AlphaSegment0.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment1.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment2.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment3.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment4.Fill = _ZoneColors[0];

                alphaRingFull.Letter0.Foreground = Brushes.Black;

                alphaRingFull.Letter1.Foreground = Brushes.Black;

                alphaRingFull.Letter2.Foreground = Brushes.Black;

                alphaRingFull.Letter3.Foreground = Brushes.Black;

                alphaRingFull.Letter4.Foreground = Brushes.Black;
            }
            else
            {
                // Dimmed state: same zone order, darker brushes, with white text so the labels
                // stay readable on the darker fill.
                alphaRingFull.AlphaSegment0.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment1.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment2.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment3.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment4.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter0.Foreground = Brushes.White;

                alphaRingFull.Letter1.Foreground = Brushes.White;

                alphaRingFull.Letter2.Foreground = Brushes.White;

                alphaRingFull.Letter3.Foreground = Brushes.White;

                alphaRingFull.Letter4.Foreground = Brushes.White;
            }

            // The label text is the same in both states; only the colours change.
            alphaRingFull.Letter0.Content = "1";

            alphaRingFull.Letter1.Content = "9";

            alphaRingFull.Letter2.Content = ":";

            alphaRingFull.Letter3.Content = "<";

            alphaRingFull.Letter4.Content = "A";
        }

        /// <summary>
        /// Zone 1 uses segments and labels 5–9, showing the position-1 characters 2, !, ;, &gt; and
        /// B, with the same brush pattern as zone 0.
        /// </summary>
        private void FillAlphaZone1(bool dim = false)
        {
            if (!dim)
            {
                alphaRingFull.AlphaSegment5.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment6.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment7.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment8.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment9.Fill = _ZoneColors[0];

                alphaRingFull.Letter5.Foreground = Brushes.Black;

                alphaRingFull.Letter6.Foreground = Brushes.Black;

                alphaRingFull.Letter7.Foreground = Brushes.Black;

                alphaRingFull.Letter8.Foreground = Brushes.Black;

                alphaRingFull.Letter9.Foreground = Brushes.Black;
            }
            else
            {
                alphaRingFull.AlphaSegment5.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment6.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment7.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment8.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment9.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter5.Foreground = Brushes.White;

                alphaRingFull.Letter6.Foreground = Brushes.White;

                alphaRingFull.Letter7.Foreground = Brushes.White;

                alphaRingFull.Letter8.Foreground = Brushes.White;

                alphaRingFull.Letter9.Foreground = Brushes.White;
            }

            alphaRingFull.Letter5.Content = "2";

            alphaRingFull.Letter6.Content = "!";

            alphaRingFull.Letter7.Content = ";";

            alphaRingFull.Letter8.Content = ">";

            alphaRingFull.Letter9.Content = "B";
        }

        /// <summary>
        /// Zone 2 uses segments and labels 10–14, showing the position-2 characters 3, ?, ), [ and
        /// C.
        /// </summary>
        private void FillAlphaZone2(bool dim = false)
        {
            if (!dim)
            {
                alphaRingFull.AlphaSegment10.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment11.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment12.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment13.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment14.Fill = _ZoneColors[0];

                alphaRingFull.Letter10.Foreground = Brushes.Black;

                alphaRingFull.Letter11.Foreground = Brushes.Black;

                alphaRingFull.Letter12.Foreground = Brushes.Black;

                alphaRingFull.Letter13.Foreground = Brushes.Black;

                alphaRingFull.Letter14.Foreground = Brushes.Black;
            }
            else
            {
                alphaRingFull.AlphaSegment10.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment11.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment12.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment13.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment14.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter10.Foreground = Brushes.White;

                alphaRingFull.Letter11.Foreground = Brushes.White;

                alphaRingFull.Letter12.Foreground = Brushes.White;

                alphaRingFull.Letter13.Foreground = Brushes.White;

                alphaRingFull.Letter14.Foreground = Brushes.White;
            }

            alphaRingFull.Letter10.Content = "3";

            alphaRingFull.Letter11.Content = "?";

            alphaRingFull.Letter12.Content = ")";

            alphaRingFull.Letter13.Content = "[";

            alphaRingFull.Letter14.Content = "C";
        }

        /// <summary>
        /// Zone 3 uses segments and labels 15–19, showing the position-3 characters 4, $, (, ] and
        /// D.
        /// </summary>
        private void FillAlphaZone3(bool dim = false)
        {
            if (!dim)
            {
                alphaRingFull.AlphaSegment15.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment16.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment17.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment18.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment19.Fill = _ZoneColors[0];

                alphaRingFull.Letter15.Foreground = Brushes.Black;

                alphaRingFull.Letter16.Foreground = Brushes.Black;

                alphaRingFull.Letter17.Foreground = Brushes.Black;

                alphaRingFull.Letter18.Foreground = Brushes.Black;

                alphaRingFull.Letter19.Foreground = Brushes.Black;
            }
            else
            {
                alphaRingFull.AlphaSegment15.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment16.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment17.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment18.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment19.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter15.Foreground = Brushes.White;

                alphaRingFull.Letter16.Foreground = Brushes.White;

                alphaRingFull.Letter17.Foreground = Brushes.White;

                alphaRingFull.Letter18.Foreground = Brushes.White;

                alphaRingFull.Letter19.Foreground = Brushes.White;
            }

            alphaRingFull.Letter15.Content = "4";

            alphaRingFull.Letter16.Content = "$";

            alphaRingFull.Letter17.Content = "(";

            alphaRingFull.Letter18.Content = "]";

            alphaRingFull.Letter19.Content = "D";
        }

        /// <summary>
        /// Zone 4 uses segments and labels 20–24, showing the position-4 characters 5, =, @, { and
        /// E.
        /// </summary>
        private void FillAlphaZone4(bool dim = false)
        {
            if (!dim)
            {
                alphaRingFull.AlphaSegment20.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment21.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment22.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment23.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment24.Fill = _ZoneColors[0];

                alphaRingFull.Letter20.Foreground = Brushes.Black;

                alphaRingFull.Letter21.Foreground = Brushes.Black;

                alphaRingFull.Letter22.Foreground = Brushes.Black;

                alphaRingFull.Letter23.Foreground = Brushes.Black;

                alphaRingFull.Letter24.Foreground = Brushes.Black;
            }
            else
            {
                alphaRingFull.AlphaSegment20.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment21.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment22.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment23.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment24.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter20.Foreground = Brushes.White;

                alphaRingFull.Letter21.Foreground = Brushes.White;

                alphaRingFull.Letter22.Foreground = Brushes.White;

                alphaRingFull.Letter23.Foreground = Brushes.White;

                alphaRingFull.Letter24.Foreground = Brushes.White;
            }

            alphaRingFull.Letter20.Content = "5";

            alphaRingFull.Letter21.Content = "=";

            alphaRingFull.Letter22.Content = "@";

            alphaRingFull.Letter23.Content = "{";

            alphaRingFull.Letter24.Content = "E";
        }

        /// <summary>
        /// Zone 5 uses segments and labels 25–29, showing the position-5 characters 6, /, _, } and
        /// F.
        /// </summary>
        private void FillAlphaZone5(bool dim = false)
        {
            if (!dim)
            {
                alphaRingFull.AlphaSegment25.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment26.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment27.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment28.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment29.Fill = _ZoneColors[0];

                alphaRingFull.Letter25.Foreground = Brushes.Black;

                alphaRingFull.Letter26.Foreground = Brushes.Black;

                alphaRingFull.Letter27.Foreground = Brushes.Black;

                alphaRingFull.Letter28.Foreground = Brushes.Black;

                alphaRingFull.Letter29.Foreground = Brushes.Black;
            }
            else
            {
                alphaRingFull.AlphaSegment25.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment26.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment27.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment28.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment29.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter25.Foreground = Brushes.White;

                alphaRingFull.Letter26.Foreground = Brushes.White;

                alphaRingFull.Letter27.Foreground = Brushes.White;

                alphaRingFull.Letter28.Foreground = Brushes.White;

                alphaRingFull.Letter29.Foreground = Brushes.White;
            }

            alphaRingFull.Letter25.Content = "6";

            alphaRingFull.Letter26.Content = "/";

            alphaRingFull.Letter27.Content = "_";

            alphaRingFull.Letter28.Content = "}";

            alphaRingFull.Letter29.Content = "F";
        }

        /// <summary>
        /// Zone 6 uses segments and labels 30–34, showing the position-6 characters 7, +, the pound
        /// sign, the comma and G.
        /// </summary>
        private void FillAlphaZone6(bool dim = false)
        {
            if (!dim)
            {
                alphaRingFull.AlphaSegment30.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment31.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment32.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment33.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment34.Fill = _ZoneColors[0];

                alphaRingFull.Letter30.Foreground = Brushes.Black;

                alphaRingFull.Letter31.Foreground = Brushes.Black;

                alphaRingFull.Letter32.Foreground = Brushes.Black;

                alphaRingFull.Letter33.Foreground = Brushes.Black;

                alphaRingFull.Letter34.Foreground = Brushes.Black;
            }
            else
            {
                alphaRingFull.AlphaSegment30.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment31.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment32.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment33.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment34.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter30.Foreground = Brushes.White;

                alphaRingFull.Letter31.Foreground = Brushes.White;

                alphaRingFull.Letter32.Foreground = Brushes.White;

                alphaRingFull.Letter33.Foreground = Brushes.White;

                alphaRingFull.Letter34.Foreground = Brushes.White;
            }

            alphaRingFull.Letter30.Content = "7";

            alphaRingFull.Letter31.Content = "+";

            alphaRingFull.Letter32.Content = "\u00a3";

            alphaRingFull.Letter33.Content = ",";

            alphaRingFull.Letter34.Content = "G";
        }

        /// <summary>
        /// Zone 7 uses segments and labels 35–39, showing the position-7 characters 8, -, *, the
        /// apostrophe and H.
        /// </summary>
        private void FillAlphaZone7(bool dim = false)
        {
            if (!dim)
            {
                alphaRingFull.AlphaSegment35.Fill = _ZoneColors[4];

                alphaRingFull.AlphaSegment36.Fill = _ZoneColors[5];

                alphaRingFull.AlphaSegment37.Fill = _ZoneColors[6];

                alphaRingFull.AlphaSegment38.Fill = _ZoneColors[7];

                alphaRingFull.AlphaSegment39.Fill = _ZoneColors[0];

                alphaRingFull.Letter35.Foreground = Brushes.Black;

                alphaRingFull.Letter36.Foreground = Brushes.Black;

                alphaRingFull.Letter37.Foreground = Brushes.Black;

                alphaRingFull.Letter38.Foreground = Brushes.Black;

                alphaRingFull.Letter39.Foreground = Brushes.Black;
            }
            else
            {
                alphaRingFull.AlphaSegment35.Fill = _ZoneColorsDim[4];

                alphaRingFull.AlphaSegment36.Fill = _ZoneColorsDim[5];

                alphaRingFull.AlphaSegment37.Fill = _ZoneColorsDim[6];

                alphaRingFull.AlphaSegment38.Fill = _ZoneColorsDim[7];

                alphaRingFull.AlphaSegment39.Fill = _ZoneColorsDim[0];

                alphaRingFull.Letter35.Foreground = Brushes.White;

                alphaRingFull.Letter36.Foreground = Brushes.White;

                alphaRingFull.Letter37.Foreground = Brushes.White;

                alphaRingFull.Letter38.Foreground = Brushes.White;

                alphaRingFull.Letter39.Foreground = Brushes.White;
            }

            alphaRingFull.Letter35.Content = "8";

            alphaRingFull.Letter36.Content = "-";

            alphaRingFull.Letter37.Content = "*";

            alphaRingFull.Letter38.Content = "'";

            alphaRingFull.Letter39.Content = "H";
        }

        /// <summary>
        /// Fills every segment of one inner ring with a single brush and sets its eight labels from
        /// letters, which must hold at least eight entries.
        /// </summary>
        private void FillAlphaRing(RingControls.ColorRingFull ring, Brush brush, IList<string> letters)
        {
            ring.ColorSegment0.Fill = brush;

            ring.ColorSegment1.Fill = brush;

            ring.ColorSegment2.Fill = brush;

            ring.ColorSegment3.Fill = brush;

            ring.ColorSegment4.Fill = brush;

            ring.ColorSegment5.Fill = brush;

            ring.ColorSegment6.Fill = brush;

            ring.ColorSegment7.Fill = brush;

            // Only the shared Brushes.Black instance, compared by reference, gets white text.
            // Other rings keep the foreground set in XAML, and a separately created black brush
            // would not match.
            if (ReferenceEquals(brush, Brushes.Black))
            {
                ring.Letter0.Foreground = Brushes.White;

                ring.Letter1.Foreground = Brushes.White;

                ring.Letter2.Foreground = Brushes.White;

                ring.Letter3.Foreground = Brushes.White;

                ring.Letter4.Foreground = Brushes.White;

                ring.Letter5.Foreground = Brushes.White;

                ring.Letter6.Foreground = Brushes.White;

                ring.Letter7.Foreground = Brushes.White;
            }

            // Labels take positions 0 to 7 in order, so the ring lists the zone's characters in
            // the same order as its source array.
            ring.Letter0.Content = letters[0];

            ring.Letter1.Content = letters[1];

            ring.Letter2.Content = letters[2];

            ring.Letter3.Content = letters[3];

            ring.Letter4.Content = letters[4];

            ring.Letter5.Content = letters[5];

            ring.Letter6.Content = letters[6];

            ring.Letter7.Content = letters[7];

            // Sizes come from colorRingFull's default rather than the alphanumeric ring's. Content
            // is read back as the string just assigned.
            ring.Letter0.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter0.Content.ToString());
            ring.Letter1.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter1.Content.ToString());
            ring.Letter2.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter2.Content.ToString());
            ring.Letter3.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter3.Content.ToString());
            ring.Letter4.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter4.Content.ToString());
            ring.Letter5.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter5.Content.ToString());
            ring.Letter6.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter6.Content.ToString());
            ring.Letter7.FontSize = FontSizer(_DefaultColorRingFontSize, ring.Letter7.Content.ToString());
        }

        /// <summary>
        /// Shrinks long labels: more than three characters gives defaultSize minus 70, exactly
        /// three gives minus 40, and anything shorter keeps the default. For example, a default of
        /// 100 with "abcd" gives 30, and with "abc" gives 60. A null content throws.
        /// </summary>
        private static double FontSizer(double defaultSize, string content)
        {
            if (content.Length > 3)
                return defaultSize - 70;
            if (content.Length > 2)
                return  defaultSize - 40;

            return defaultSize;
        }

        /// <summary>
        /// Builds a brush from an opacity and a hex string that starts with one prefix character.
        /// The opacity is clamped to 0–1 and scaled to an alpha byte.
        /// </summary>
        protected static SolidColorBrush CombineAlphaAndColorInSolidColorBrush(
            double opacity,
            string color)
        {
            SolidColorBrush res = new SolidColorBrush();

            // Clamping keeps 255 × opacity within the byte range, so the cast below cannot wrap;
            // for example, 1.5 becomes 1 and gives 255.
            if (opacity > 1) opacity = 1;
            if (opacity < 0) opacity = 0;

            // Convert.ToInt32 rounds halves to even, so 0.5 gives 127.5, which becomes 128.
            byte a = (byte)Convert.ToInt32(255 * opacity);

            try
            {
                // Reads characters 1–2, 3–4 and 5–6 as red, green and blue in base 16. Anything
                // after the seventh character is ignored.
                byte r = (byte)Convert.ToUInt32(color.Substring(1, 2), 16);
                byte g = (byte)Convert.ToUInt32(color.Substring(3, 2), 16);
                byte b = (byte)Convert.ToUInt32(color.Substring(5, 2), 16);

                res.Color = Color.FromArgb(a, r, g, b);
            }
            catch
            {
                // Any failure, such as a string shorter than seven characters, a non-hex digit or
                // null, falls back to opaque red, and the computed alpha is not used.
                res.Color = Color.FromArgb(255, 255, 0, 0);
            }

            // A new brush is returned on every call, so callers never share an instance through
            // this method.
            return res;
        }
    }
}
