/*
 * Builds and runs the options page of a project wizard inside a WPF user control. The constructor
 * creates the Finish and Cancel buttons, the SDK combo items, and the language and
 * string-convention radio buttons, and presets them and the framework check boxes from
 * Settings.Default. Each change handler writes its value back into Settings.Default and then calls
 * UpdateCurrentSettingsGui, which rebuilds the summary text blocks from those settings, so the
 * settings object is the state that the controls and the summary share. Finish and Cancel set the
 * hosting WizardForm window's DialogResult and close it. F1 and the help image both lead to
 * WizardHelp, which falls back from online help, to locally installed HTML or CHM help, to a
 * general online page, to an error message.
 */
namespace RTXProjectWizard
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Microsoft.Win32;
    using global::RTXProjectWizard.Properties;
    using Application = System.Windows.Application;
    using Cursors = System.Windows.Input.Cursors;
    using DialogResult = System.Windows.Forms.DialogResult;
    using Error = global::RTXProjectWizard.Utilities.Error;
    using FontFamily = System.Windows.Media.FontFamily;
    using Help = System.Windows.Forms.Help;
    using HelpNavigator = System.Windows.Forms.HelpNavigator;
    using UserControl = System.Windows.Controls.UserControl;
    using MessageBox = System.Windows.MessageBox;

    /// <summary>
    /// Interaction logic for RTXApplicationWizardUserControl.xaml
    /// </summary>
    public partial class RTSSApplicationWizardUserUserControl : UserControl
    {
        /// <summary>
        /// The current page
        /// </summary>
        public static Page CurrentPage;

        /// <summary>
        /// The main user control
        /// </summary>
        public static UserControl MainUserControl;

        /// <summary>
        /// Maps each SDK version to the label shown in the settings summary. A stored SdkVersion
        /// that has no entry here makes UpdateCurrentSettingsGui report an error and cancel the
        /// wizard.
        /// </summary>
        private static readonly Dictionary<Sdks.SDKVersion, string> RTX64VersionDictionary =
            new Dictionary<Sdks.SDKVersion, string>
            {
                { Sdks.SDKVersion.TwentyThirteen,  "RTX64 2013 SDK"},
                { Sdks.SDKVersion.TwentyFourteen,  "RTX64 2014 SDK"},
                { Sdks.SDKVersion.ThreeDotZero,    "RTX64 3.0 SDK" },
                { Sdks.SDKVersion.FourDotZero,    "RTX64 4.x SDK" }
            };

        /// <summary>
        /// Labels for the SDK combo box items. An installed version missing from this map leaves
        /// the out string null, so its item is added with null Content.
        /// </summary>
        private static readonly Dictionary<Sdks.SDKVersion, string> SdkDictionary =
            new Dictionary<Sdks.SDKVersion, string>
            {
                { Sdks.SDKVersion.TwentyThirteen,  "RTX64 2013"},
                { Sdks.SDKVersion.TwentyFourteen,  "RTX64 2014"},
                { Sdks.SDKVersion.ThreeDotZero,    "RTX64 3.0" },
                { Sdks.SDKVersion.FourDotZero,    "RTX64 4.x" }
            };

        /// <summary>
        /// Evaluated once, when the class is first used. It is true when the host DTE version
        /// string starts with "14.0", and it turns on the rule that C++ RTDLL projects must keep C
        /// runtime support.
        /// </summary>
        private static bool IsVS2015 = RTXProjectWizard.Dte.Version.StartsWith("14.0");

        /// <summary>
        /// Gets the RTX64 common environment variable.
        /// </summary>
        /// <value>
        /// The RTX64 common.
        /// </value>
        private static string Rtx64Common
        {
            get
            {
                // The variable in this process's environment wins. A null, empty or whitespace
                // value falls back to the machine-wide registry entry, which can itself be an
                // empty string.
                var rtx64Common = Environment.GetEnvironmentVariable("RTX64Common");
                if (string.IsNullOrWhiteSpace(rtx64Common))
                    rtx64Common = GetRtx64CommonRegValue();

                return rtx64Common;
            }

        }

        /// <summary>
        /// Opens the 64-bit registry view explicitly, so a 32-bit host process still reads the
        /// 64-bit machine environment. It returns an empty string when the key or the value is
        /// absent.
        /// </summary>
        private static string GetRtx64CommonRegValue()
        {
            using (var reghive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var regkey = reghive.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment"))            
                return regkey != null ? (string)regkey.GetValue("RTX64Common", string.Empty) : string.Empty;            
        }

        /// <summary>
        /// Attach to unhandled exceptions
        /// </summary>
        private static void AttachUnHandledExceptions()
        {
            // The handler shows a Yes/No box with the extended exception text. It marks the
            // exception handled and shuts the application down only when the user picks Yes.
            Application.Current.DispatcherUnhandledException +=
            (sender, args) =>
            {
                var result = MessageBoxResult.Yes;
                
                // The box must be shown on the main window's dispatcher thread. Invoke runs
                // synchronously, so result is already assigned when it is tested after the branch.
                if (Application.Current.MainWindow.Dispatcher.CheckAccess())
                {
                    result = MessageBox.Show(Application.Current.MainWindow,
                                             String.Format(
                                                 "An unexpected error has occurred.\r\n\r\n{0}\r\n\r\n" +
                                                 "It is recommended that you close and reopen the RTSS Application Wizard.\r\n\r\n" +
                                                 "Click Yes to close or No to continue.",
                                                 Error.GetExtendedExceptionMessage(args.Exception)), string.Empty,
                                             MessageBoxButton.YesNo, MessageBoxImage.Warning);
                }
                else
                {
                    Application.Current.MainWindow.Dispatcher.Invoke((Action)(() =>
                    {
                        result = MessageBox.Show(Application.Current.MainWindow,
                                                 String.Format(
                                                     "An unexpected error has occurred.\r\n\r\n{0}\r\n\r\n" +
                                                     "It is recommended that you close and reopen the RTSS Application Wizard.\r\n\r\n" +
                                                     "Click Yes to close or No to continue.",
                                                     Error.GetExtendedExceptionMessage(args.Exception)), string.Empty,
                                                 MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    }));

                }
                // Setting Handled stops WPF from ending the process on its own. This leaves the
                // choice to the user's answer.
                args.Handled = true;
                if (result == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown();
                }
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RTSSApplicationWizardUserUserControl"/> class.
        /// </summary>
        public RTSSApplicationWizardUserUserControl()
        {
            AttachUnHandledExceptions();
            this.PreviewKeyUp += UserControlPreviewKeyUp;

            // Fires on both showing and hiding. Taking keyboard focus lets the PreviewKeyUp
            // handler see F1 without the user clicking into the control first.
            IsVisibleChanged += (sender, args) =>
                                {
                                Focus();
                                    Keyboard.Focus(this);
                                };

            // Must run before any named XAML element (IZLogo, MainGrid, SdkComboBox and the
            // others) is touched, because those fields are assigned here.
            InitializeComponent();

            // Constructing the main RTX Logo for the application
            IZLogo.Source = GetImageSourceFromBitMap(Properties.Resources.IZ_white_red);

            // Constructing the Wizard Buttons for Navigation through the code
            var cancelbutton = new ButtonUserControl
            {
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(0.0d, 5.0d, 0.0d, 5.0d),
                Margin = new Thickness(10.0d, 0.0d, 20.0d, 0.0d),
                Text = "Cancel",
                TxtBlock = { FontSize = 12, FontFamily = new FontFamily("Segeo-UI") },
                Rct = { Width = 90.0d, Height = 24.0d },
            };
            // Finish shares Cancel's grid cell and both are right-aligned. Cancel sits 20 from the
            // right edge and is 90 wide, so it spans 20–110. Finish's right margin of 130 leaves a
            // 20 gap to its left.
            var finishbutton = new ButtonUserControl
            {
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(0.0d, 5.0d, 0.0d, 5.0d),
                Margin = new Thickness(10.0d, 0.0d, 130.0d, 0.0d),
                Text = "Finish",
                TxtBlock = { FontSize = 12, FontFamily = new FontFamily("Segeo-UI") },
                Rct = { Width = 90.0d, Height = 24.0d },
            };
            finishbutton.ToolTip = new ToolTip
            {
                Content = String.Format("Create a RTX64 {0} with the current settings", RTXProjectWizard.Wizard == WizardType.RTSSApplication ? "application" : "RTDLL"),
            };
            cancelbutton.ToolTip = new ToolTip { Content = "Close window without creating a project", };

            // The static reference is overwritten by every construction, so it always points at
            // the most recently built control.
            MainUserControl = this;
            ApplicationImage.Source = GetImageSourceFromBitMap(RTXProjectWizard.Wizard == WizardType.RTSSApplication ? Properties.Resources.rtxappwizard : Properties.Resources.rtdll_WizardBanner);
            HelpImage.Source = GetImageSourceFromBitMap(Properties.Resources.help_icon);
            finishbutton.MouseUp += FinishButtonOnMouseUp;
            cancelbutton.MouseUp += CancelButtonClick;

            // Grid child registration
            Grid.SetColumn(finishbutton, 1);
            Grid.SetRow(finishbutton, 2);
            Grid.SetColumn(cancelbutton, 1);
            Grid.SetRow(cancelbutton, 2);

            MainGrid.Children.Add(finishbutton);
            MainGrid.Children.Add(cancelbutton);

            string bannerText;
            // The banner text comes from the template replacement dictionary. A missing $BANNER$
            // key leaves bannerText null and the banner empty.
            RTXProjectWizard.ReplacementDictionary.TryGetValue("$BANNER$", out bannerText);
            BannerText.Text = bannerText;

            // Now for our options

            // SDK Options
            foreach (var sdkv in RTXProjectWizard.InstalledSdks)
            {
                // Each item keeps its SDK enum value in Tag. The persisted setting is an int, so
                // the comparison below unboxes Tag to int.
                string sdkText;
                SdkDictionary.TryGetValue(sdkv, out sdkText);
                var sdkItem = new ComboBoxItem { Content = sdkText, Tag = sdkv, Cursor = Cursors.Hand };
                sdkItem.Selected += SDKItemOnSelected;
                SdkComboBox.Items.Add(sdkItem);
                if ((int)sdkItem.Tag == Settings.Default.SdkVersion)
                {
                    // The Selected handler is already attached, so selecting the saved item here
                    // runs SDKItemOnSelected. That rewrites the same value and refreshes the
                    // summary. If no installed SDK matches, nothing is selected and the stored
                    // value is kept.
                    SdkComboBox.SelectedItem = sdkItem;
                }
            }

            // C or C++
            RadioButton rdoc = new RadioButton
            {
                Margin = new Thickness(20.0d, 5.0d, 0.0d, 0.0d),
                Content = "C",
                IsChecked = !Settings.Default.CPlusPlusLanguage,
                GroupName = "LanguageType",
                Tag = false,
                Cursor = Cursors.Hand,
            };
            // Both language buttons share this handler. It decides C or C++ from the button's
            // Content text, not from its Tag.
            rdoc.Checked += CProjectTypeRadioButtonOnChecked;
            ProjectTypeStackPanel.Children.Add(rdoc);
            var rdocpp = new RadioButton
            {
                Margin = new Thickness(20.0d, 5.0d, 0.0d, 0.0d),
                Content = "C++",
                IsChecked = Settings.Default.CPlusPlusLanguage,
                GroupName = "LanguageType",
                Tag = false,
                Cursor = Cursors.Hand,
            };
            rdocpp.Checked += CProjectTypeRadioButtonOnChecked;
            ProjectTypeStackPanel.Children.Add(rdocpp);

            // Unicode or MultiByte
            RadioButton rdounicode = new RadioButton
            {
                Margin = new Thickness(20.0d, 5.0d, 0.0d, 0.0d),
                Content = "Unicode",
                IsChecked = Settings.Default.Unicode == 0,
                GroupName = "StringConvention",
                Tag = "Unicode",
                Cursor = Cursors.Hand,
            };
            // Unicode is stored as 0 and MultiByte as 1. Any other stored value leaves both
            // buttons unchecked until the user picks one.
            rdounicode.Checked += StringTypeRadioButtonOnChecked;
            StringConventionStackPanel.Children.Add(rdounicode);
            RadioButton rdocstring = new RadioButton
            {
                Margin = new Thickness(20.0d, 5.0d, 0.0d, 0.0d),
                Content = "MultiByte",
                IsChecked = Settings.Default.Unicode == 1,
                GroupName = "StringConvention",
                Tag = "MultiByte",
                Cursor = Cursors.Hand,
            };
            rdocstring.Checked += StringTypeRadioButtonOnChecked;
            StringConventionStackPanel.Children.Add(rdocstring);

            // RT-TCP/IP Support
            AddRttcpipSupportCheckBox.IsChecked = Settings.Default.RtTCPIPSupport;

            // C Runtime Support
            CRuntimeSupport.IsChecked = Settings.Default.CRuntimeSupport;

            // Framework
            AddFrameworkCheckBox.IsChecked = Settings.Default.ProvideFramework;

            // Rtdll projects only offer the timer thread as a framework element
            if (RTXProjectWizard.Wizard == WizardType.Rtdll)
            {
                // For RTDLL projects, the framework options defined in XAML are removed and
                // replaced by a single timer-thread box. Its Tag names the settings property that
                // the generic handlers write.
                OptionalFrameworkGrid.Children.Clear();
                var timerthreadoption = new CheckBox
                {
                    Content = "Periodic timer thread",
                    Margin = new Thickness(40.0d, 0.0d, 0.0d, 0.0d),
                    IsChecked = Settings.Default.TimerThread,
                    Tag = "TimerThread",
                    Cursor = Cursors.Hand
                };
                // The generic handlers use the box's Tag as the settings property name, so the Tag
                // must match an existing bool setting.
                timerthreadoption.Checked += DefaultCheckBoxOnchecked;
                timerthreadoption.Unchecked += DefaultCheckBoxOnUnchecked;
                OptionalFrameworkGrid.Children.Add(timerthreadoption);
            }
            else
            {
                // Optional Framework elements:
                EventServerCheckBox.IsChecked = Settings.Default.EventServer;
                TimerThreadCheckBox.IsChecked = Settings.Default.TimerThread;
                InteruptServiceRoutineCheckBox.IsChecked = Settings.Default.InteruptServiceRoutine;
                InteruptServiceThreadCheckBox.IsChecked = Settings.Default.InteruptServiceThread;
                BasicPortIoCheckBox.IsChecked = Settings.Default.BasicPortIo;
                BasicMappedMemoryCheckBox.IsChecked = Settings.Default.BasicMappedMemory;
            }


            // Adjust the option texts for RTDLL projects
            if (RTXProjectWizard.Wizard == WizardType.Rtdll)
            {
                // Replace changes only texts that contain the exact phrase "RTSS application".
                // Other wording is left as it is.
                SpecifyOptionTextBlock.Text = SpecifyOptionTextBlock.Text.Replace("RTSS application", "RTDLL");
                AddFrameworkCheckBox.Content = AddFrameworkCheckBox.Content.ToString().Replace("RTSS application", "RTDLL");
                AddElementsToFramework.Text = AddElementsToFramework.Text.Replace("RTSS application", "RTDLL");
            }

            // Same rule as in CProjectTypeRadioButtonOnChecked, applied at startup. C runtime
            // support is forced on and the box is locked while C++ is chosen.
            if (IsVS2015 && RTXProjectWizard.Wizard == WizardType.Rtdll && Settings.Default.CPlusPlusLanguage)
            {
                Settings.Default.CRuntimeSupport = true;
                CRuntimeSupport.IsChecked = Settings.Default.CRuntimeSupport;
                CRuntimeSupport.IsEnabled = false;
            }

            // Updates datagrid with changes
            UpdateCurrentSettingsGui();

            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Stores false under the setting named by the box's Tag, then refreshes the summary. A
        /// sender that is not a CheckBox is ignored.
        /// </summary>
        private void DefaultCheckBoxOnUnchecked(object sender, RoutedEventArgs routedEventArgs)
        {
            var sendbox = sender as CheckBox;
            if (sendbox == null)
                return;
            var prop = sendbox.Tag.ToString();
            Settings.Default[prop] = false;
            UpdateCurrentSettingsGui();
        }

        /// <summary>
        /// Stores true under the setting named by the box's Tag, then refreshes the summary.
        /// </summary>
        private void DefaultCheckBoxOnchecked(object sender, RoutedEventArgs routedEventArgs)
        {
            var sendbox = sender as CheckBox;
            if (sendbox == null)
                return;
            var prop = sendbox.Tag.ToString();
            Settings.Default[prop] = true;
            UpdateCurrentSettingsGui();
        }

        private void StringTypeRadioButtonOnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            var sendradio = sender as RadioButton;
            if (sendradio == null) return;
            // Only the newly checked button in the group raises Checked. Its Content decides the
            // value: "Unicode" gives 0 and anything else gives 1.
            Settings.Default.Unicode = sendradio.Content.ToString() == "Unicode" ? 0 : 1;
            UpdateCurrentSettingsGui();
        }

        private void CProjectTypeRadioButtonOnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            var sendRadio = sender as RadioButton;
            if (sendRadio == null) return;
            Settings.Default.CPlusPlusLanguage = sendRadio.Content.ToString() == "C++";

            // When the rule applies, choosing C++ forces the setting on and locks the box.
            // Choosing C only unlocks it, and the box keeps whatever value it currently shows.
            if (IsVS2015 && RTXProjectWizard.Wizard == WizardType.Rtdll)
            {
                if (Settings.Default.CPlusPlusLanguage)
                {
                    Settings.Default.CRuntimeSupport = true;
                    CRuntimeSupport.IsChecked = Settings.Default.CRuntimeSupport;
                    CRuntimeSupport.IsEnabled = false;
                }
                else
                {
                    CRuntimeSupport.IsEnabled = true;
                }
            }

            UpdateCurrentSettingsGui();
        }

        private void SDKItemOnSelected(object sender, RoutedEventArgs routedEventArgs)
        {
            var sendItem = sender as ComboBoxItem;
            if (sendItem == null) return;
            // Tag holds the boxed enum value, which is unboxed to its underlying int for the
            // setting.
            Settings.Default.SdkVersion = (int)sendItem.Tag;
            UpdateCurrentSettingsGui();
        }

        /// <summary>
        /// Converts a bitmap into an image source
        /// </summary>
        /// <param name="bitmap">The bitmap to convert</param>
        public static ImageSource GetImageSourceFromBitMap(Bitmap bitmap)
        {
            var width = bitmap.Width;
            var height = bitmap.Height;
            // GetHbitmap creates a GDI handle, freed once the source holds its own copy. The
            // source is sized to match the bitmap's own width and height.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                // Int32Rect.Empty converts the whole bitmap. The resulting source does not depend
                // on hBitmap afterwards, which is why the handle can be freed below.
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(width, height));
            }
            finally
            {
                // Runs even when the conversion throws, so the GDI handle from GetHbitmap is
                // released on every path.
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Native GDI call that frees the handle created by GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private static void FinishButtonOnMouseUp(object sender, RoutedEventArgs e)
        {
            // The hosting window is a Windows Forms form. Its DialogResult, set before Close, is
            // what tells the caller whether to create the project.
            WizardForm.MainWindow.DialogResult = DialogResult.OK;
            WizardForm.MainWindow.Close();
        }

        private static void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            WizardForm.MainWindow.DialogResult = DialogResult.Cancel;
            WizardForm.MainWindow.Close();
        }

        private void HelpImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the help image gives the same help as pressing F1.
            WizardHelp();
        }

        #region "Help Things"

        /// <summary>
        /// Gets the path of the default browser if it exists
        /// </summary>
        /// <returns></returns>
        private static string GetStandardBrowserPath()
        {
            const string BrowserDefaultPath = "iexplore.exe"; // https://msdn.microsoft.com/en-us/library/ms537503.aspx
            const string RegPath = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
            using (var userKey = Registry.CurrentUser.OpenSubKey(RegPath))
            {
                if (userKey == null) return BrowserDefaultPath;                
                // The user's http handler ProgId is lowercased and matched by substring against
                // four known browser names. A match returns a bare executable name, which
                // Process.Start has to resolve.
                var programPath = userKey.GetValue("Progid");

                if (programPath != null)
                {
                    var browserProgId = programPath.ToString().ToLower();
                    if (browserProgId.Contains("chrome"))
                        return "chrome.exe";
                    if (browserProgId.Contains("firefox"))
                        return "firefox.exe";
                    if (browserProgId.Contains("safari"))
                        return "safari.exe";
                    if (browserProgId.Contains("opera"))
                        return "opera.exe";
                }
            }

            // Reached when the UserChoice key is missing or its ProgId is unrecognised. If
            // iexplore.exe is not under Program Files, the SDK help viewer is used instead.
            // Rtx64Common is concatenated without a separator, so a value of "C:\R\" gives
            // "C:\R\bin\RTX64HelpViewer.exe".
            if (BrowserDefaultPath.Equals("iexplore.exe", StringComparison.CurrentCultureIgnoreCase) && !InternetExplorerIsInstalled())
                return string.Format(@"{0}bin\RTX64HelpViewer.exe", Rtx64Common);

            return BrowserDefaultPath;
        }

        private static bool InternetExplorerIsInstalled()
        {
            var programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

            // Checks only the standard Program Files location for the executable.
            return File.Exists(string.Format(@"{0}\Internet Explorer\iexplore.exe", programFilesPath));
        }

        /// <summary>
        /// Method launches the help page in the browser
        /// </summary>
        /// <param name="launchpage">page to launch</param>
        /// <param name="topic">Topic or key to look in browser</param>
        private static void LaunchHTML5Help(string launchpage, string topic)
        {
            string browser = GetStandardBrowserPath() ?? "iexplorer";

            try
            {
                // The page string is passed as the process's command-line argument. The callers
                // wrap it in double quotes so that spaces in paths survive.
                System.Diagnostics.Process.Start(browser, launchpage);
            }
            catch (Exception ex)
            {
                // Any launch failure is shown to the user and swallowed, so help errors never
                // reach the unhandled-exception handler.
                var error = string.Format("Unable to open Help file.\n\n{0}", ex.Message);
                MessageBox.Show(Application.Current.MainWindow, error);
            }
        }

        /// <summary>
        /// Function shows the help content for the selected SDK
        /// </summary>
        private static void WizardHelp()
        {
            var sdkUrl = string.Empty;
            // The lookup result is kept separately because sdkUrl is set to null when the version
            // has no URL entry.
            var foundUrlInDictionary = Sdks.SdkHelpUrlDict.TryGetValue((Sdks.SDKVersion)Settings.Default.SdkVersion, out sdkUrl);

            // The topic is one of two numeric identifiers, chosen by wizard type and formatted
            // with the invariant culture.
            var topic = RTXProjectWizard.Wizard == WizardType.RTSSApplication ? 4001021.ToString(CultureInfo.InvariantCulture) : 4001022.ToString(CultureInfo.InvariantCulture);
            var installed = string.Empty;
            const string DefaultKey = @"PROJECTS/Application%20Development/Developing_Applications_with_Visual_Studio.htm";
            var defKey = string.Empty;

            // For ThreeDotZero the utility opens the topic directly and nothing below runs. The
            // two older versions set the SDK-root variable name and the default page key. Any
            // other version leaves both empty, so only the online URL or the final fallbacks
            // apply.
            switch ((Sdks.SDKVersion)Settings.Default.SdkVersion)
            {
                case Sdks.SDKVersion.ThreeDotZero:
                    {
                        RennoLix.RTX64.Utility.Utility.OpenHelpTopic(topic);
                        return;
                    }
                case Sdks.SDKVersion.TwentyFourteen:
                    {
                        defKey = DefaultKey;
                        installed = "RTX64SDKDIR2";
                            break;
                    }
                case Sdks.SDKVersion.TwentyThirteen:
                    {
                        installed = "RTX64SDKDir";
                        defKey = DefaultKey;
                        break;
                    }
            }

            if (NetworkInterface.GetIsNetworkAvailable() && foundUrlInDictionary)
            {
                // Builds a quoted "url#key" argument. For example, sdkUrl "U" with defKey "K"
                // gives "\"U#K\"". With an empty key the argument ends in "#".
                LaunchHTML5Help(string.Format("{0}{1}#{2}{0}", '"', sdkUrl, defKey), topic);
                return;
            }

            if (!string.IsNullOrEmpty(installed))
            {
                // The SDK root comes from the chosen environment variable and is concatenated
                // without a separator, so it must end in a backslash for these paths to resolve.
                var sdkRoot = Environment.GetEnvironmentVariable(installed);
                var hthlppath = string.Format(@"{0}help\HTML5 Help\RTX64SDK_HELP_CSH.htm", sdkRoot);
                var chmhlppath = string.Format(@"{0}help\RTX64SDK.chm", sdkRoot);

                // Local HTML5 help is preferred over the CHM file and is opened through the
                // browser as a file: URL with the same key.
                if (File.Exists(hthlppath))
                {
                    LaunchHTML5Help(string.Format(@"{0}file:\\{1}#{2}{0}", '"', hthlppath, defKey), topic);
                    return;
                }
                if (File.Exists(chmhlppath))
                {
                    // Without a page key the CHM opens at its default page. With one, it opens
                    // that topic.
                    if (string.IsNullOrEmpty(defKey))
                    {
                        Help.ShowHelp(WizardForm.MainWindow, chmhlppath);
                        return;
                    }
                    Help.ShowHelp(WizardForm.MainWindow, chmhlppath, HelpNavigator.Topic, defKey);
                    return;
                }
            }
            // Last online fallback: a general help page is opened through Windows Forms Help
            // instead of the browser lookup.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                Help.ShowHelp(WizardForm.MainWindow, "http://www.rtx-help.example/library/RTX64/HTML5/RTX64_Help.htm#PROJECTS/Application Development/ApplicationWizard_VisualStudio2012.htm?Highlight=Wizard");
                return;
            }

            // Reached only when no local help file exists and the network is unavailable.
            MessageBox.Show(Application.Current.MainWindow, "Help file not found and internet connection is unavailable.");
        }

        #endregion

        /// <summary>
        /// Updates the summary of the current settings in the GUI
        /// </summary>
        private void UpdateCurrentSettingsGui()
        {
            // RTX64 Version
            string version;
            // A missing SDK version reports an error and cancels the dialog, so no project is
            // created. Execution still continues through the rest of this method on the closing
            // window.
            if (RTX64VersionDictionary.TryGetValue((Sdks.SDKVersion)Settings.Default.SdkVersion, out version))
            {
                // The "• " prefix matches the bullet style used on every summary line below.
                SdkVersionTextBlock.Text = string.Format("• {0}", version);
            }
            else
            {
                // The dialog is closed here, but the rest of this method still runs and reads the
                // remaining settings.
                Utilities.Error.DisplayError("Can not find an installed RTX64 SDK!");
                WizardForm.MainWindow.DialogResult = DialogResult.Cancel;
                WizardForm.MainWindow.Close();
            }

            // Framework will be enabled or not?
            OptionalFrameworkGrid.IsEnabled = Settings.Default.ProvideFramework;

            // C or C++
            Rtx64ProjectTypeTextBlock.Text = string.Format("• {0} project", Settings.Default.CPlusPlusLanguage ? "C++" : "C");

            // String Character Convention
            StringConventionTextBlock.Text = string.Format("• {0}", Settings.Default.Unicode == 0 ? "Unicode" : "MultiByte");

            // Additional Libs and Headers
            var i = 0;
            // Eight fixed summary slots, filled in order through i. The longest case fits exactly:
            // TCP/IP and C runtime plus all six RTSS framework items make 8. An RTDLL fills at
            // most 4.
            TextBlock[] tbArray = { Status1, Status2, Status3, Status4, Status5, Status6, Status7, Status8 };

            if (Settings.Default.RtTCPIPSupport)
            {
                tbArray[i++].Text = string.Format("• RT-TCP/IP support");
            }
            if (Settings.Default.CRuntimeSupport)
            {
                tbArray[i++].Text = string.Format("• Microsoft C Runtime support");
            }
            if (Settings.Default.ProvideFramework)
            {
                List<string> framString = new List<string>();
                if (RTXProjectWizard.Wizard == WizardType.RTSSApplication)
                {
                    if (Settings.Default.EventServer)
                    {
                        framString.Add("Event server thread");
                    }
                    if (Settings.Default.TimerThread)
                    {
                        framString.Add("Periodic timer thread");
                    }
                    if (Settings.Default.InteruptServiceRoutine)
                    {
                        framString.Add("Interrupt service routine (ISR)");
                    }
                    if (Settings.Default.InteruptServiceThread)
                    {
                        framString.Add("Interrupt service thread (IST)");
                    }
                    if (Settings.Default.BasicPortIo)
                    {
                        framString.Add("Basic port I/O");
                    }
                    if (Settings.Default.BasicMappedMemory)
                    {
                        framString.Add("Basic mapped memory");
                    }
                }
                else
                {
                    framString.Add("RTDLL Export function");
                    if (Settings.Default.TimerThread)
                    {
                        framString.Add("Periodic timer thread");
                    }
                }

                // The RTDLL list always contains the export-function entry, so the empty-framework
                // line can appear only for RTSS applications.
                if (framString.Count == 0)
                {
                    tbArray[i++].Text = string.Format("• Empty project framework");
                }
                else
                {
                    foreach (var s in framString)
                    {
                        tbArray[i++].Text = string.Format("• {0}", s);
                    }

                }
            }
            // Clears any slots left over from an earlier, longer summary, so removed options
            // disappear from the display.
            for (int k = i; k < tbArray.Length; k++)
            {
                tbArray[k].Text = "";
            }

        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only when the
        /// DEBUG_GUI symbol is defined.
        /// </summary>
        [Conditional("DEBUG_GUI")]
        private void DumpGui()
        {
        }

        private static void UserControlPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // PreviewKeyUp tunnels from the control down to its children, so F1 is caught here
            // even when a child control holds focus.
            if (e.Key == Key.F1)
            {
                WizardHelp();
            }
        }
    }
}
