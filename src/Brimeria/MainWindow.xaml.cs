/*
 * Drives addressable-LED lighting from a borderless WPF window that offers a mode choice,
 * brightness and speed bars for each mode, and a restore-defaults button. The constructor turns
 * off the system's ambient lighting, loads the saved ArgbLedXml and fills the bars. It then
 * replays the saved mode through UpdateArgbXml, which selects the combo item and pushes the values
 * to the ILedController. Every bar follows one chain: mouse handlers turn a pointer position into
 * a 0–100 value, and ValueChanged updates the percent label, writes the value into the shared
 * _argbXml, saves it at once and maps it to a device level. Changing the mode swaps which bars are
 * visible, saves the mode, and starts or cancels a background loop that sends the system volume to
 * the controller. The window draws its own title bar and handles dragging, edge resizing and its
 * caption icons.
 */
using NLog;
using System;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using NAudio.CoreAudioApi;
using Microsoft.Win32;


namespace Brimeria
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Backing property for the image inside the maximize/restore button; the XAML binds to it
        /// through a RelativeSource lookup of the Window, so assigning DrawingImageSource changes
        /// the visible icon.
        /// </summary>
        public static readonly DependencyProperty DrawingImageSourceProperty =
DependencyProperty.Register(
"DrawingImageSource",
typeof(ImageSource),
typeof(MainWindow));



        /// <summary>
        /// Both caption icons are built once in the constructor, and MaximizeRestoreButton_Click
        /// swaps between them instead of rebuilding them on every click.
        /// </summary>
        private DrawingImage _maximizeIcon;
        private DrawingImage _restoreIcon;


        public ImageSource DrawingImageSource
        {
            get { return (ImageSource)GetValue(DrawingImageSourceProperty); }
            set { SetValue(DrawingImageSourceProperty, value); }
        }
        private Thickness originalMargin = new Thickness(0);


        /// <summary>
        /// Registered in the same way as DrawingImageSourceProperty and exposed through
        /// DrawingStepSource, with the ImageSource type and no default value.
        /// </summary>
        public static readonly DependencyProperty DrawingStepProperty =
DependencyProperty.Register(
"DrawingStep",
typeof(ImageSource),
typeof(MainWindow));
        /// <summary>
        /// Exposed through DrawingSunSource and holds an ImageSource in the same way as the other
        /// two drawing properties.
        /// </summary>
        public static readonly DependencyProperty DrawingSunProperty =
DependencyProperty.Register(
"DrawingSun",
typeof(ImageSource),
typeof(MainWindow));

        /// <summary>
        /// Set when a left press lands within 10 px of a window edge, and read by OnMouseMove to
        /// resize and by the header handler to block DragMove; a left release or OnMouseLeave
        /// clears it.
        /// </summary>
        private bool isResizing = false;

        /// <summary>
        /// Last pointer position, relative to the window, used while resizing; OnMouseMove measures
        /// each step from here and then moves it to the current point.
        /// </summary>
        private Point mouseDownPoint;

        /// <summary>
        /// Drag flags, one per brightness bar. The bar's MouseLeftButtonDown sets the flag and its
        /// MouseLeftButtonUp clears it, and while the flag is set each MouseMove that the bar
        /// receives, on it or through its mouse capture, recomputes the value.
        /// </summary>
        private bool isRainbowLightProgress = false;

        private bool isRunwayLightProgress = false;

        private bool isOneColorLightProgress = false;

        private bool isSeriaLightProgress = false;

        private bool isCinematicLightProgress = false;

        private bool isCustomizeLightProgress = false;

        /// <summary>
        /// The same drag flags for the two speed bars, handled in the speed region below.
        /// </summary>
        private bool isRainbowSpeedProgress = false;

        private bool isRunwaySpeedProgress = false;

        /// <summary>
        /// CLR wrapper over DrawingStepProperty.
        /// </summary>
        public ImageSource DrawingStepSource
        {
            get { return (ImageSource)GetValue(DrawingStepProperty); }
            set { SetValue(DrawingStepProperty, value); }
        }

        /// <summary>
        /// CLR wrapper over DrawingSunProperty.
        /// </summary>
        public ImageSource DrawingSunSource
        {
            get { return (ImageSource)GetValue(DrawingSunProperty); }
            set { SetValue(DrawingSunProperty, value); }
        }

        /// <summary>
        /// Created after the bars are first filled in the constructor, so it is still null while
        /// those early ValueChanged events run; every Set… wrapper checks for null before calling
        /// it.
        /// </summary>
        private ILedController _ledController;
        /// <summary>
        /// Single in-memory copy of the saved settings that all handlers share. Every change is
        /// written into it and saved at once through SaveArgbConfig, and
        /// RainbowLightProgressValueChanged replaces the whole object with a fresh load.
        /// </summary>
        private ArgbLedXml _argbXml;

        // 注册表路径
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        // 应用程序名称
        private const string APP_NAME = "Brimeria";

        // 用于控制取消的 CancellationTokenSource
        private CancellationTokenSource _cancellationTokenSource;

        //LOG 
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Handles the system ambient-lighting switch, which is read and turned off only in the
        /// constructor.
        /// </summary>
        private LightingSettings _lightingSettings;

        
        /// <summary>
        /// The order of steps matters. The config is loaded before InitializeComponent so that the
        /// ValueChanged handlers wired by the XAML find _argbXml already set when the bars are
        /// assigned. Those assignments save the config but send nothing to the device, because
        /// _ledController is created only afterwards. UpdateArgbXml runs last and pushes the saved
        /// mode and levels once the controller exists.
        /// </summary>
        public MainWindow()
        {

            _lightingSettings = new LightingSettings();
            // Ambient lighting is switched off only when it reports as enabled, so an
            // already-disabled setting is left untouched.
            bool currentLightingState = _lightingSettings.IsAmbientLightingEnabled();
            logger.Info($"Current Lighting Enable");

            if (currentLightingState)
            {
                _lightingSettings.SetAmbientLightingEnabled(false);
                logger.Info($"Current Lighting set disable");

            }

            // Must run before any bar value is set, because the bar ValueChanged handlers write
            // into _argbXml.
            _argbXml = ConfigManager.LoadConfig();
            // Creates the named controls and wires the XAML event handlers, so the bar assignments
            // below raise ValueChanged.
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            _maximizeIcon = CreateMaximizeIcon();
            _restoreIcon = CreateRestoreIcon();
            // The window starts in the normal state, so the button shows the maximize glyph.
            DrawingImageSource = _maximizeIcon;
            DrawingSunSource = CreateSunIcon();
            DrawingStepSource = CreateSvgIcon();


            // Each assignment that changes a bar's value raises its ValueChanged handler, which
            // updates the label and saves the config. Setting RainbowLightBar also reloads
            // _argbXml from disk inside its handler, and the lines that follow read that reloaded
            // object. The Cinematic bar gets no value because the config holds no brightness for
            // it.
            RainbowLightBar.Value = _argbXml.Rainbow.Brightness;
            RunwayLightBar.Value = _argbXml.Runway.Brightness;
            OneColorLightBar.Value = _argbXml.OneColor.Brightness;
            SeriaLightBar.Value = _argbXml.Seria.Brightness;
            CustomizeLightBar.Value = _argbXml.Customize.Brightness;


            RainbowSpeedBar.Value = _argbXml.Rainbow.Speed;
            RunwaySpeedBar.Value = _argbXml.Runway.Speed;

            logger.Info("_argbXml read value");

            // From here on the Set… wrappers reach the device.
            _ledController = new LedController();

            // Replays the saved mode. Selecting the combo item raises SelectionChanged, which
            // shows the matching bars and starts the volume loop for Cinematic, and the explicit
            // Set… calls then send the levels even when the bar values did not change.
            UpdateArgbXml(_argbXml);

            logger.Info("MainWindow started");
        }

        // 设置开机项
        private void SetAutoStart(bool enable)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(RUN_KEY, true);

                if (enable)
                {
                    string exePath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                    key.SetValue(APP_NAME, exePath);
                }
                else
                {
                    key.DeleteValue(APP_NAME, false);
                }
            }
            catch (Exception)
            {
            }
        }

        // 检查开机项是否已启用
        private bool IsAutoStartEnabled()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(RUN_KEY);
            return key?.GetValue(APP_NAME) != null;
        }


        /// <summary>
        /// Applies a loaded config to the UI and the device. SelectedMode must be one of the six
        /// mode strings stored by UpdateProgressBarsVisibility ("Rainbow", "Runway", "OneColor",
        /// "Serial", "Cinematic", "Customize"); any other string falls through every case and
        /// changes nothing. Assigning SelectedItem raises SelectionChanged only when the item
        /// actually changes, which is why each case also calls the Set… methods directly.
        /// </summary>
        private void UpdateArgbXml(ArgbLedXml config)
        {
            switch (config.SelectedMode)
            {
                case "Rainbow":

                    // 50/50 are the values Recover_Click writes, so a config still at the defaults
                    // starts with the restore button disabled and styled as default. For example,
                    // brightness 50 with speed 40 leaves the button in its XAML state.
                    if (config.Rainbow.Brightness == 50 && config.Rainbow.Speed == 50)
                    {
                        DefaultButton.IsEnabled = false;
                        DefaultButton.Style = (Style)FindResource("DefaultButtonStyle");

                    }

                    // The string must match a combo item exactly, including the bracketed text, or
                    // no item gets selected.
                    ModeComboBox.SelectedItem = "Rainbow(彩虹模式)";

                    RainbowLightBar.Value = config.Rainbow.Brightness;
                    RainbowSpeedBar.Value = config.Rainbow.Speed;
                    logger.Info("Set light mode: Rainbow");
                    SetRainbowBrightnessDouble(config.Rainbow.Brightness);
                    SetRainbowSpeedDouble(config.Rainbow.Speed);
                    logger.Info("Set light mode success");
                    break;
                case "Runway":
                    ModeComboBox.SelectedItem = "Runway(跑马灯模式)";
                    RunwayLightBar.Value = config.Runway.Brightness;
                    RunwaySpeedBar.Value = config.Runway.Speed;
                    logger.Info("Set light mode: Runway");
                    SetRunwayBrightnessDouble(config.Runway.Brightness);
                    SetRunwaySpeedDouble(config.Runway.Speed);
                    logger.Info("Set light mode success");
                    break;
                case "OneColor":
                    ModeComboBox.SelectedItem = "One Color(单色模式)";
                    OneColorLightBar.Value = config.OneColor.Brightness;
                    logger.Info("Set light mode: One Color");
                    SetOneColorBrightnessDouble(config.OneColor.Brightness);
                    logger.Info("Set light mode success");
                    break;
                case "Serial":
                    ModeComboBox.SelectedItem = "Serial(连续模式)";
                    SeriaLightBar.Value = config.Seria.Brightness;
                    logger.Info("Set light mode: Seria");
                    SetSeriaBrightnessDouble(config.Seria.Brightness);
                    logger.Info("Set light mode success");
                    break;
                // No level is sent here; selecting the item runs the Cinematic case of
                // UpdateProgressBarsVisibility, which starts the volume loop.
                case "Cinematic":
                    ModeComboBox.SelectedItem = "Cinematic(音乐模式)";
                    break;
                case "Customize":
                    ModeComboBox.SelectedItem = "Customize(定制模式)";
                    CustomizeLightBar.Value = config.Customize.Brightness;
                    logger.Info("Set light mode: Customize");
                    SetCustomizeBrightnessDouble(config.Customize.Brightness);
                    break;
            }
        }

        /// <summary>
        /// Writes the whole shared _argbXml at once. It is called on every bar value change, so a
        /// drag produces one save per changed value.
        /// </summary>
        private void SaveArgbConfig()
        {
            ConfigManager.SaveConfig(_argbXml);
        }


        /// <summary>
        /// Every selection change, whether made by the user, by UpdateArgbXml or by Recover_Click,
        /// goes through the same path that shows the bars, sends the levels and saves the mode.
        /// </summary>
        private void ModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateProgressBarsVisibility();
        }


        /// <summary>
        /// Reads the mode from the display text by cutting it at the first '(' and trimming, so
        /// "One Color(单色模式)" becomes "One Color". This requires a non-null selected item that
        /// contains '('; all six items do. Each case pushes the mode's current levels to the
        /// device, stops or starts the volume loop, sets the visibility of every bar and label
        /// explicitly so no earlier mode's state carries over, and then records and saves the mode
        /// name used in the config, which is not always the display name.
        /// </summary>
        private void UpdateProgressBarsVisibility()
        {
            var selectedMode = ModeComboBox.SelectedItem as string;
            var modeName = selectedMode.Substring(0, selectedMode.IndexOf('(')).Trim();
            switch (modeName)
            {
                case "Rainbow":

                    // 检查进度条的值, 打开拖动进度条
                    UpdateRainbowProgressLightLabel(_argbXml.Rainbow.Brightness);
                    SetRainbowBrightnessDouble(_argbXml.Rainbow.Brightness);
                    // 模式切换, 停止电影模式调取声音节奏
                    StopCinematicMode();

                    // 彩虹模式光效
                    RainbowLightBar.Visibility = Visibility.Visible;
                    RainbowProgressLabel.Visibility = Visibility.Visible;

                    // 跑马灯模式光效
                    RunwayLightBar.Visibility = Visibility.Hidden;
                    RunwayProgressLabel.Visibility = Visibility.Hidden;

                    // 单色模式
                    OneColorLightBar.Visibility = Visibility.Hidden;
                    OneColorProgressLabel.Visibility = Visibility.Hidden;

                    // 连续模式光效
                    SeriaLightBar.Visibility = Visibility.Hidden;
                    SeriaProgressLabel.Visibility = Visibility.Hidden;

                    // 电影模式光效
                    CinematicLightBar.Visibility = Visibility.Hidden;
                    CinematicProgressLabel.Visibility = Visibility.Hidden;

                    // 自定义模式
                    CustomizeLightBar.Visibility = Visibility.Hidden;
                    CustomizeProgressLabel.Visibility = Visibility.Hidden;


                    // 彩虹模式速度 - 默认不变的Icon
                    SvgIconLabel.Visibility = Visibility.Visible;
                    // 光效速度
                    LightLabel.Visibility = Visibility.Visible;
                    // 2个均有的刻度数
                    LightLabelZero.Visibility = Visibility.Visible;
                    LightLabelHundred.Visibility = Visibility.Visible;

                    // 彩虹模式速度
                    UpdateRainbowProgressSpeedLabel(_argbXml.Rainbow.Speed);
                    SetRainbowSpeedDouble(_argbXml.Rainbow.Speed);

                    RainbowSpeedBar.Visibility = Visibility.Visible;
                    SecondSvgIconLabel.Visibility = Visibility.Visible;
                    QuickLabel.Visibility = Visibility.Visible;
                    RainbowSpeedProgressLabel.Visibility = Visibility.Visible;
                    SpeedLabelZero.Visibility = Visibility.Visible;
                    SpeedLabelHundred.Visibility = Visibility.Visible;


                    RunwaySpeedBar.Visibility = Visibility.Hidden;
                    RunwaySpeedProgressLabel.Visibility = Visibility.Hidden;

                    // Unlike the other cases, this one leaves DefaultButton as it is, so the
                    // disabled state set by Recover_Click or UpdateArgbXml survives the switch to
                    // Rainbow.
                    _argbXml.SelectedMode = "Rainbow";
                    SaveArgbConfig();
                    break;
                case "Runway":
                    // 跑马灯模式光效
                    UpdateRunwayProgressLightLabel(_argbXml.Runway.Brightness);
                    SetRunwayBrightnessDouble(_argbXml.Runway.Brightness);
                    // 模式切换, 停止电影模式调取声音节奏
                    StopCinematicMode();
                    // Any mode other than Rainbow re-enables the restore button, since restoring
                    // always switches back to Rainbow.
                    DefaultButton.IsEnabled = true;
                    DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");

                    // 彩虹模式光效
                    RainbowLightBar.Visibility = Visibility.Hidden;
                    RainbowProgressLabel.Visibility = Visibility.Hidden;

                    // 跑马灯模式光效
                    RunwayLightBar.Visibility = Visibility.Visible;
                    RunwayProgressLabel.Visibility = Visibility.Visible;

                    // 单色模式光效
                    OneColorLightBar.Visibility = Visibility.Hidden;
                    OneColorProgressLabel.Visibility = Visibility.Hidden;

                    // 连续模式光效
                    SeriaLightBar.Visibility = Visibility.Hidden;
                    SeriaProgressLabel.Visibility = Visibility.Hidden;

                    // 电影模式光效
                    CinematicLightBar.Visibility = Visibility.Hidden;
                    CinematicProgressLabel.Visibility = Visibility.Hidden;

                    // 自定义模式光效
                    CustomizeLightBar.Visibility = Visibility.Hidden;
                    CustomizeProgressLabel.Visibility = Visibility.Hidden;


                    // 彩虹模式速度 - 默认不变的Icon
                    SvgIconLabel.Visibility = Visibility.Visible;
                    // 光效速度
                    LightLabel.Visibility = Visibility.Visible;
                    // 2个均有的刻度数
                    LightLabelZero.Visibility = Visibility.Visible;
                    LightLabelHundred.Visibility = Visibility.Visible;

                    // 跑马灯模式速度
                    UpdateRunwayProgressSpeedLabel(_argbXml.Runway.Speed);
                    SetRunwaySpeedDouble(_argbXml.Runway.Speed);

                    RainbowSpeedBar.Visibility = Visibility.Hidden;
                    RainbowSpeedProgressLabel.Visibility = Visibility.Hidden;

                    // The speed icon, caption and scale stay visible; only the bar and label
                    // change from the Rainbow pair to the Runway pair.
                    SecondSvgIconLabel.Visibility = Visibility.Visible;
                    QuickLabel.Visibility = Visibility.Visible;
                    SpeedLabelZero.Visibility = Visibility.Visible;
                    SpeedLabelHundred.Visibility = Visibility.Visible;


                    RunwaySpeedBar.Visibility = Visibility.Visible;
                    RunwaySpeedProgressLabel.Visibility = Visibility.Visible;


                    _argbXml.SelectedMode = "Runway";
                    SaveArgbConfig();
                    break;

                case "One Color":


                    UpdateOneColorProgressLightLabel(OneColorLightBar.Value);
                    SetOneColorBrightnessDouble(OneColorLightBar.Value);
                    // 模式切换, 停止电影模式调取声音节奏
                    StopCinematicMode();
                    DefaultButton.IsEnabled = true;
                    DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");

                    // 彩虹模式光效
                    RainbowLightBar.Visibility = Visibility.Hidden;
                    RainbowProgressLabel.Visibility = Visibility.Hidden;

                    // 跑马灯模式光效
                    RunwayLightBar.Visibility = Visibility.Hidden;
                    RunwayProgressLabel.Visibility = Visibility.Hidden;

                    // 单色模式
                    OneColorLightBar.Visibility = Visibility.Visible;
                    OneColorProgressLabel.Visibility = Visibility.Visible;

                    // 连续模式光效
                    SeriaLightBar.Visibility = Visibility.Hidden;
                    SeriaProgressLabel.Visibility = Visibility.Hidden;

                    // 电影模式光效
                    CinematicLightBar.Visibility = Visibility.Hidden;
                    CinematicProgressLabel.Visibility = Visibility.Hidden;

                    // 自定义模式光效
                    CustomizeLightBar.Visibility = Visibility.Hidden;
                    CustomizeProgressLabel.Visibility = Visibility.Hidden;


                    // 彩虹模式速度 - 默认不变的Icon
                    SvgIconLabel.Visibility = Visibility.Visible;
                    // 光效速度
                    LightLabel.Visibility = Visibility.Visible;
                    // 2个均有的刻度数
                    LightLabelZero.Visibility = Visibility.Visible;
                    LightLabelHundred.Visibility = Visibility.Visible;

                    // One Color, Serial and Customize have no speed setting, so the whole speed
                    // row, including its scale labels, is hidden.
                    RainbowSpeedBar.Visibility = Visibility.Hidden;
                    SecondSvgIconLabel.Visibility = Visibility.Hidden;
                    QuickLabel.Visibility = Visibility.Hidden;
                    RainbowSpeedProgressLabel.Visibility = Visibility.Hidden;
                    SpeedLabelZero.Visibility = Visibility.Hidden;
                    SpeedLabelHundred.Visibility = Visibility.Hidden;


                    RunwaySpeedBar.Visibility = Visibility.Hidden;
                    RunwaySpeedProgressLabel.Visibility = Visibility.Hidden;


                    // The stored name has no space ("OneColor"), unlike the display text matched
                    // above, and UpdateArgbXml's switch expects it in this form.
                    _argbXml.SelectedMode = "OneColor";
                    SaveArgbConfig();
                    break;

                case "Serial":

                    // 检查进度条的值, 打开拖动进度条
                    UpdateSeriaProgressLightLabel(SeriaLightBar.Value);
                    SetSeriaBrightnessDouble(SeriaLightBar.Value);
                    // 模式切换, 停止电影模式调取声音节奏
                    StopCinematicMode();
                    DefaultButton.IsEnabled = true;
                    DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");

                    // 彩虹模式光效
                    RainbowLightBar.Visibility = Visibility.Hidden;
                    RainbowProgressLabel.Visibility = Visibility.Hidden;

                    // 跑马灯模式光效
                    RunwayLightBar.Visibility = Visibility.Hidden;
                    RunwayProgressLabel.Visibility = Visibility.Hidden;

                    // 单色模式
                    OneColorLightBar.Visibility = Visibility.Hidden;
                    OneColorProgressLabel.Visibility = Visibility.Hidden;

                    // 连续模式光效
                    SeriaLightBar.Visibility = Visibility.Visible;
                    SeriaProgressLabel.Visibility = Visibility.Visible;

                    // 电影模式光效
                    CinematicLightBar.Visibility = Visibility.Hidden;
                    CinematicProgressLabel.Visibility = Visibility.Hidden;

                    // 自定义模式光效
                    CustomizeLightBar.Visibility = Visibility.Hidden;
                    CustomizeProgressLabel.Visibility = Visibility.Hidden;


                    // 彩虹模式速度 - 默认不变的Icon
                    SvgIconLabel.Visibility = Visibility.Visible;
                    // 光效速度
                    LightLabel.Visibility = Visibility.Visible;
                    // 2个均有的刻度数
                    LightLabelZero.Visibility = Visibility.Visible;
                    LightLabelHundred.Visibility = Visibility.Visible;

                    RainbowSpeedBar.Visibility = Visibility.Hidden;
                    SecondSvgIconLabel.Visibility = Visibility.Hidden;
                    QuickLabel.Visibility = Visibility.Hidden;
                    RainbowSpeedProgressLabel.Visibility = Visibility.Hidden;
                    SpeedLabelZero.Visibility = Visibility.Hidden;
                    SpeedLabelHundred.Visibility = Visibility.Hidden;


                    RunwaySpeedBar.Visibility = Visibility.Hidden;
                    RunwaySpeedProgressLabel.Visibility = Visibility.Hidden;


                    // Stored as "Serial" to match UpdateArgbXml, while the config section and the
                    // controls keep the "Seria" spelling.
                    _argbXml.SelectedMode = "Serial";
                    SaveArgbConfig();
                    break;

                case "Cinematic":

                    // 新开一个电影模式调取声音节奏的线程
                    StartCinematicMode();
                    UpdateCinematicProgressLightLabel(CinematicLightBar.Value);
                    DefaultButton.IsEnabled = true;
                    DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");

                    // 彩虹模式光效
                    RainbowLightBar.Visibility = Visibility.Hidden;
                    RainbowProgressLabel.Visibility = Visibility.Hidden;

                    // 跑马灯模式光效
                    RunwayLightBar.Visibility = Visibility.Hidden;
                    RunwayProgressLabel.Visibility = Visibility.Hidden;

                    // 单色模式
                    OneColorLightBar.Visibility = Visibility.Hidden;
                    OneColorProgressLabel.Visibility = Visibility.Hidden;

                    // 连续模式光效
                    SeriaLightBar.Visibility = Visibility.Hidden;
                    SeriaProgressLabel.Visibility = Visibility.Hidden;

                    // 电影模式光效
                    CinematicLightBar.Visibility = Visibility.Hidden;
                    CinematicProgressLabel.Visibility = Visibility.Hidden;

                    // 自定义模式光效
                    CustomizeLightBar.Visibility = Visibility.Hidden;
                    CustomizeProgressLabel.Visibility = Visibility.Hidden;


                    // 彩虹模式速度 - 默认不变的Icon
                    SvgIconLabel.Visibility = Visibility.Hidden;
                    // 光效速度
                    LightLabel.Visibility = Visibility.Hidden;
                    // 2个均有的刻度数
                    LightLabelZero.Visibility = Visibility.Hidden;
                    LightLabelHundred.Visibility = Visibility.Hidden;

                    RainbowSpeedBar.Visibility = Visibility.Hidden;
                    SecondSvgIconLabel.Visibility = Visibility.Hidden;
                    QuickLabel.Visibility = Visibility.Hidden;
                    RainbowSpeedProgressLabel.Visibility = Visibility.Hidden;
                    SpeedLabelZero.Visibility = Visibility.Hidden;
                    SpeedLabelHundred.Visibility = Visibility.Hidden;


                    RunwaySpeedBar.Visibility = Visibility.Hidden;
                    RunwaySpeedProgressLabel.Visibility = Visibility.Hidden;


                    // No brightness is saved for this mode; only the mode name persists.
                    _argbXml.SelectedMode = "Cinematic";
                    SaveArgbConfig();
                    break;

                case "Customize":

                    // 检查进度条的值, 打开拖动进度条
                    UpdateCustomizeProgressLightLabel(CustomizeLightBar.Value);
                    SetCustomizeBrightnessDouble(CustomizeLightBar.Value);
                    // 模式切换, 停止电影模式调取声音节奏
                    StopCinematicMode();
                    DefaultButton.IsEnabled = true;
                    DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");

                    // 彩虹模式光效
                    RainbowLightBar.Visibility = Visibility.Hidden;
                    RainbowProgressLabel.Visibility = Visibility.Hidden;

                    // 跑马灯模式光效
                    RunwayLightBar.Visibility = Visibility.Hidden;
                    RunwayProgressLabel.Visibility = Visibility.Hidden;

                    // 单色模式
                    OneColorLightBar.Visibility = Visibility.Hidden;
                    OneColorProgressLabel.Visibility = Visibility.Hidden;

                    // 连续模式光效
                    SeriaLightBar.Visibility = Visibility.Hidden;
                    SeriaProgressLabel.Visibility = Visibility.Hidden;

                    // 电影模式光效
                    CinematicLightBar.Visibility = Visibility.Hidden;
                    CinematicProgressLabel.Visibility = Visibility.Hidden;

                    // 自定义模式光效
                    CustomizeLightBar.Visibility = Visibility.Visible;
                    CustomizeProgressLabel.Visibility = Visibility.Visible;


                    // 彩虹模式速度 - 默认不变的Icon
                    SvgIconLabel.Visibility = Visibility.Visible;
                    // 光效速度
                    LightLabel.Visibility = Visibility.Visible;
                    // 2个均有的刻度数
                    LightLabelZero.Visibility = Visibility.Visible;
                    LightLabelHundred.Visibility = Visibility.Visible;


                    RainbowSpeedBar.Visibility = Visibility.Hidden;
                    SecondSvgIconLabel.Visibility = Visibility.Hidden;
                    QuickLabel.Visibility = Visibility.Hidden;
                    RainbowSpeedProgressLabel.Visibility = Visibility.Hidden;
                    SpeedLabelZero.Visibility = Visibility.Hidden;
                    SpeedLabelHundred.Visibility = Visibility.Hidden;

                    RunwaySpeedBar.Visibility = Visibility.Hidden;
                    RunwaySpeedProgressLabel.Visibility = Visibility.Hidden;


                    _argbXml.SelectedMode = "Customize";
                    SaveArgbConfig();
                    break;
            }
        }

        // 启动电影模式的音频监听任务
        private async void StartCinematicMode()
        {
            // 创建新的 CancellationTokenSource
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = _cancellationTokenSource.Token;
            try
            {
                await Task.Run(() => MonitorSystemVolume(token), token);
            }
            catch (OperationCanceledException)
            {
                // 任务开始前已切换模式
            }
            catch (Exception ex)
            {
                // 例如没有音频输出设备或控制器写入失败, 音量监听就此结束
                logger.Error(ex, "Cinematic volume monitor failed");
            }
        }

        // 取消监听任务
        private void StopCinematicMode()
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = null;

        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread. Every 500 ms it reads the volume as
        /// 0–100 and passes it to the controller as a byte. Cancellation is checked only at the top
        /// of each pass, so a stop takes effect after the current sleep ends.
        /// </summary>
        private void MonitorSystemVolume(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                int systemVolume = GetSystemVolume();
                Console.WriteLine($"System Volume: {systemVolume}");
                _ledController.Cinematic((byte)systemVolume);
                // 等待一段时间，避免频繁读取
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Opens a new enumerator on each call and disposes it with the device it returns, reading
        /// the default playback endpoint for the Console role. MasterVolumeLevelScalar runs from
        /// 0.0 to 1.0, and the int cast truncates it, so 0.375 becomes 37 and full volume becomes 100.
        /// </summary>
        private int GetSystemVolume()
        {
            using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
            {
                using (MMDevice device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Console))
                {
                    return (int)(device.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                }
            }
        }

        /// <summary>
        /// Applies the picked color as the window background; a null NewValue leaves the background
        /// unchanged.
        /// </summary>
        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            if (e.NewValue.HasValue)
            {
                this.Background = new SolidColorBrush(e.NewValue.Value);
            }
        }



        /// <summary>
        /// Handler for presses on the custom header. DragMove moves the borderless window while the
        /// button is held. OnPreviewMouseDown tunnels before this bubbling event, so a press within
        /// the 10 px edge band has already set isResizing and starts a resize instead of a drag.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && !isResizing)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Resizes the window by the pointer movement since the last event while keeping it at
        /// least 1280×720. A press on the right or bottom edge moves that edge, so moving from X
        /// 1275 to X 1285 grows Width by 10. A press on the left or top edge (mouseDownPoint within
        /// 10 px of it) moves that edge instead, shifting Left or Top by the size change, so moving
        /// 10 px left grows Width by 10 and decreases Left by 10. mouseDownPoint then follows the
        /// pointer, so each event applies only its own step.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed && isResizing)
            {
                // 改变窗口尺寸
                double newWidth = e.GetPosition(this).X - mouseDownPoint.X;
                double newHeight = e.GetPosition(this).Y - mouseDownPoint.Y;
                // 从左边或上边拖动时, 该边随鼠标移动
                bool fromLeft = mouseDownPoint.X <= 10, fromTop = mouseDownPoint.Y <= 10;
                double oldWidth = this.Width, oldHeight = this.Height;

                // 调整窗口的最小大小
                this.Width = Math.Max(1280, this.Width + (fromLeft ? -newWidth : newWidth));
                this.Height = Math.Max(720, this.Height + (fromTop ? -newHeight : newHeight));

                // 调整窗口位置
                this.Left -= fromLeft ? this.Width - oldWidth : 0;
                this.Top -= fromTop ? this.Height - oldHeight : 0;

                // 更新鼠标按下的位置; 窗口随鼠标移动的一边保持原位置
                mouseDownPoint = new Point(fromLeft ? mouseDownPoint.X : e.GetPosition(this).X, fromTop ? mouseDownPoint.Y : e.GetPosition(this).Y);
            }
        }

        /// <summary>
        /// Ends a resize when the pointer leaves the window.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            isResizing = false;
        }

        /// <summary>
        /// Ends a resize when the left button is released over the window, even over a child
        /// control that handles the release.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            if (e.ChangedButton == MouseButton.Left)
            {
                isResizing = false;
            }
        }

        /// <summary>
        /// The preview (tunneling) event runs before any child control sees the press, so an edge
        /// press is caught even when it starts over a button or a bar.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (e.ChangedButton == MouseButton.Left && IsOnEdge(e.GetPosition(this)))
            {
                isResizing = true;
                mouseDownPoint = e.GetPosition(this);
            }
        }



        /// <summary>
        /// Treats a 10 px band along all four sides as the resize zone. For a window 1280 wide, X ≤
        /// 10 or X ≥ 1270 counts, and the same applies vertically with the actual height.
        /// </summary>
        private bool IsOnEdge(Point point)
        {
            Rect rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            return point.X <= 10 || point.X >= rect.Right - 10 || point.Y <= 10 || point.Y >= rect.Bottom - 10;
        }

        /// <summary>
        /// A press applies the clicked position at once, so clicking without dragging still sets
        /// the value. The bar captures the mouse, so the moves and the release of the drag reach
        /// it even off the bar.
        /// </summary>
        private void RainbowLightProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isRainbowLightProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateRainbowLightProgressValue(sender, e);
        }

        private void RunwayLightProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isRunwayLightProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateRunwayLightProgressValue(sender, e);
        }

        private void OneColorLightProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isOneColorLightProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateOneColorLightProgressValue(sender, e);
        }

        private void SeriaLightProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isSeriaLightProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateSeriaLightProgressValue(sender, e);
        }

        private void CinematicLightProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isCinematicLightProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateCinematicLightProgressValue(sender, e);
        }

        private void CustomizeLightProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isCustomizeLightProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateCustomizeLightProgressValue(sender, e);
        }


        /// <summary>
        /// The drag flag keeps hover movement over the bar from changing the value; only moves
        /// after a press on this bar count.
        /// </summary>
        private void RainbowLightProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isRainbowLightProgress)
            {
                UpdateRainbowLightProgressValue(sender, e);
            }
        }

        private void RunwayLightProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isRunwayLightProgress)
            {
                UpdateRunwayLightProgressValue(sender, e);
            }
        }

        private void OneColorLightProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isOneColorLightProgress)
            {
                UpdateOneColorLightProgressValue(sender, e);
            }
        }

        private void SeriaLightProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isSeriaLightProgress)
            {
                UpdateSeriaLightProgressValue(sender, e);
            }
        }

        private void CinematicLightProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isCinematicLightProgress)
            {
                UpdateCinematicLightProgressValue(sender, e);
            }
        }

        private void CustomizeLightProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isCustomizeLightProgress)
            {
                UpdateCustomizeLightProgressValue(sender, e);
            }
        }


        /// <summary>
        /// Ends the drag for this bar and releases the mouse capture; the capture brings the
        /// release here wherever it happens.
        /// </summary>
        private void RainbowLightProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isRainbowLightProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }

        private void RunwayLightProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isRunwayLightProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }

        private void OneColorLightProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isOneColorLightProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }

        private void SeriaLightProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isSeriaLightProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }

        private void CinematicLightProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isCinematicLightProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }

        private void CustomizeLightProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isCustomizeLightProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }


        /// <summary>
        /// Maps the pointer's X inside the bar to its value range and rounds to a whole number. For
        /// example, X 100 on a bar 400 wide gives 100/400·(100−0)+0 = 25, and a point left of or
        /// past the bar is clamped to 0 or 100. Setting Value raises ValueChanged, which saves the
        /// config and drives the LEDs, so the label call here only updates the text early. If
        /// BtnDefault is 1, the update only resets it to 0; otherwise it re-enables the restore
        /// button with NoHoverButtonStyle.
        /// </summary>
        private void UpdateRainbowLightProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateRainbowProgressLightLabel(progressBar.Value);

            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }


        }

        /// <summary>
        /// Same position-to-value mapping as the Rainbow brightness bar, applied to the Runway
        /// brightness bar and its label.
        /// </summary>
        private void UpdateRunwayLightProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateRunwayProgressLightLabel(progressBar.Value);

            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }

        }

        /// <summary>
        /// Same mapping for the One Color brightness bar. The assigned Value feeds
        /// OneColorLightProgressValueChanged, which saves the level and sends it.
        /// </summary>
        private void UpdateOneColorLightProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateOneColorProgressLightLabel(progressBar.Value);

            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }

        }


        /// <summary>
        /// Same mapping for the Serial brightness bar, whose ValueChanged saves into the Seria
        /// section of the config.
        /// </summary>
        private void UpdateSeriaLightProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateSeriaProgressLightLabel(progressBar.Value);

            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }

        }


        /// <summary>
        /// Same mapping for the Cinematic bar. Its ValueChanged only refreshes the label, so this
        /// value is neither saved nor sent to the device.
        /// </summary>
        private void UpdateCinematicLightProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateCinematicProgressLightLabel(progressBar.Value);

            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }

        }


        /// <summary>
        /// Same mapping for the Customize bar, whose ValueChanged saves the level and sends it
        /// through SetCustomize.
        /// </summary>
        private void UpdateCustomizeLightProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateCustomizeProgressLightLabel(progressBar.Value);
            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }
        }


        /// <summary>
        /// Unlike the other bars, this handler reloads the config from disk before storing the new
        /// brightness. The loaded object replaces the shared _argbXml, so every handler works on it
        /// from then on.
        /// </summary>
        private void RainbowLightProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateRainbowProgressLightLabel(e.NewValue);

            _argbXml = ConfigManager.LoadConfig();
            _argbXml.Rainbow.Brightness = e.NewValue;
            SaveArgbConfig();

            SetRainbowBrightnessDouble(e.NewValue);

        }

        /// <summary>
        /// Buckets the 0–100 bar value into device levels in steps of 10: 0–9.99 gives 1, 40–49.99
        /// gives 5, 80–89.99 gives 9, and 90–100 gives 26. A value outside 0–100 matches none of
        /// them and sends nothing.
        /// </summary>
        private void SetRainbowBrightnessDouble(double brightness)
        {
            if (0 <= brightness && brightness < 10)
            {
                SetRainbowBrightness(1);
            }
            else if (10 <= brightness && brightness < 20)
            {
                SetRainbowBrightness(2);
            }
            else if (20 <= brightness && brightness < 30)
            {
                SetRainbowBrightness(3);
            }
            else if (30 <= brightness && brightness < 40)
            {
                SetRainbowBrightness(4);
            }
            else if (40 <= brightness && brightness < 50)
            {
                SetRainbowBrightness(5);
            }
            else if (50 <= brightness && brightness < 60)
            {
                SetRainbowBrightness(6);
            }
            else if (60 <= brightness && brightness < 70)
            {
                SetRainbowBrightness(7);
            }
            else if (70 <= brightness && brightness < 80)
            {
                SetRainbowBrightness(8);
            }
            else if (80 <= brightness && brightness < 90)
            {
                SetRainbowBrightness(9);
            }
            else if (90 <= brightness && brightness <= 100)
            {
                SetRainbowBrightness(26);
            }
        }

        /// <summary>
        /// Sends the level with a fixed 40 as the second argument; the call is skipped while the
        /// controller has not been created yet.
        /// </summary>
        private void SetRainbowBrightness(byte brightness)
        {
            if (_ledController != null)
            {
                _ledController.SetRainbowBrightness(brightness, 40);
            }
        }

        /// <summary>
        /// The null check covers calls made before InitializeComponent has assigned the label
        /// field. The value is shown as given, so 25 shows as "25%".
        /// </summary>
        private void UpdateRainbowProgressLightLabel(double value)
        {
            if (RainbowProgressLabel != null)
            {
                RainbowProgressLabel.Content = $"{value}%";
            }
        }


        /// <summary>
        /// Writes into the current _argbXml without reloading it and saves, then converts the value
        /// to a device level.
        /// </summary>
        private void RunwayLightProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateRunwayProgressLightLabel(e.NewValue);

            _argbXml.Runway.Brightness = e.NewValue;
            SaveArgbConfig();

            SetRunwayBrightnessDouble(e.NewValue);

        }

        /// <summary>
        /// Same 10-point banding as the Rainbow brightness: 0–9.99 gives 1 and 90–100 gives 26.
        /// </summary>
        private void SetRunwayBrightnessDouble(double brightness)
        {
            if (0 <= brightness && brightness < 10)
            {
                SetRunwayBrightness(1);
            }
            else if (10 <= brightness && brightness < 20)
            {
                SetRunwayBrightness(2);
            }
            else if (20 <= brightness && brightness < 30)
            {
                SetRunwayBrightness(3);
            }
            else if (30 <= brightness && brightness < 40)
            {
                SetRunwayBrightness(4);
            }
            else if (40 <= brightness && brightness < 50)
            {
                SetRunwayBrightness(5);
            }
            else if (50 <= brightness && brightness < 60)
            {
                SetRunwayBrightness(6);
            }
            else if (60 <= brightness && brightness < 70)
            {
                SetRunwayBrightness(7);
            }
            else if (70 <= brightness && brightness < 80)
            {
                SetRunwayBrightness(8);
            }
            else if (80 <= brightness && brightness < 90)
            {
                SetRunwayBrightness(9);
            }
            else if (90 <= brightness && brightness <= 100)
            {
                SetRunwayBrightness(26);
            }
        }

        /// <summary>
        /// Sends the Runway level with the same fixed 40 as the second argument, and only once the
        /// controller exists.
        /// </summary>
        private void SetRunwayBrightness(byte brightness)
        {
            if (_ledController != null)
            {
                _ledController.SetRunwayBrightness(brightness, 40);
            }
        }

        private void UpdateRunwayProgressLightLabel(double value)
        {
            if (RunwayProgressLabel != null)
            {
                RunwayProgressLabel.Content = $"{value}%";
            }
        }


        /// <summary>
        /// Saves the One Color level into the config and sends its banded device level.
        /// </summary>
        private void OneColorLightProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateOneColorProgressLightLabel(e.NewValue);

            _argbXml.OneColor.Brightness = e.NewValue;
            SaveArgbConfig();

            SetOneColorBrightnessDouble(e.NewValue);

        }

        /// <summary>
        /// Same banding as the other modes; for example, 63 falls in 60–69.99 and sends 7.
        /// </summary>
        private void SetOneColorBrightnessDouble(double brightness)
        {
            if (0 <= brightness && brightness < 10)
            {
                SetOneColorBrightness(1);
            }
            else if (10 <= brightness && brightness < 20)
            {
                SetOneColorBrightness(2);
            }
            else if (20 <= brightness && brightness < 30)
            {
                SetOneColorBrightness(3);
            }
            else if (30 <= brightness && brightness < 40)
            {
                SetOneColorBrightness(4);
            }
            else if (40 <= brightness && brightness < 50)
            {
                SetOneColorBrightness(5);
            }
            else if (50 <= brightness && brightness < 60)
            {
                SetOneColorBrightness(6);
            }
            else if (60 <= brightness && brightness < 70)
            {
                SetOneColorBrightness(7);
            }
            else if (70 <= brightness && brightness < 80)
            {
                SetOneColorBrightness(8);
            }
            else if (80 <= brightness && brightness < 90)
            {
                SetOneColorBrightness(9);
            }
            else if (90 <= brightness && brightness <= 100)
            {
                SetOneColorBrightness(26);
            }
        }

        /// <summary>
        /// Forwards the banded level to the One Color call with the fixed 40, skipped while the
        /// controller is null.
        /// </summary>
        private void SetOneColorBrightness(byte brightness)
        {
            if (_ledController != null)
            {
                _ledController.SetOneColorBrightness(brightness, 40);
            }
        }

        private void UpdateOneColorProgressLightLabel(double value)
        {
            if (OneColorProgressLabel != null)
            {
                OneColorProgressLabel.Content = $"{value}%";
            }
        }


        /// <summary>
        /// Stores the level in the Seria section of the config, saves it and sends the banded
        /// level.
        /// </summary>
        private void SeriaLightProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSeriaProgressLightLabel(e.NewValue);

            _argbXml.Seria.Brightness = e.NewValue;
            SaveArgbConfig();

            SetSeriaBrightnessDouble(e.NewValue);

        }

        /// <summary>
        /// Same banding; for example, 15 sends 2 and 95 sends 26.
        /// </summary>
        private void SetSeriaBrightnessDouble(double brightness)
        {
            if (0 <= brightness && brightness < 10)
            {
                SetSeriaBrightness(1);
            }
            else if (10 <= brightness && brightness < 20)
            {
                SetSeriaBrightness(2);
            }
            else if (20 <= brightness && brightness < 30)
            {
                SetSeriaBrightness(3);
            }
            else if (30 <= brightness && brightness < 40)
            {
                SetSeriaBrightness(4);
            }
            else if (40 <= brightness && brightness < 50)
            {
                SetSeriaBrightness(5);
            }
            else if (50 <= brightness && brightness < 60)
            {
                SetSeriaBrightness(6);
            }
            else if (60 <= brightness && brightness < 70)
            {
                SetSeriaBrightness(7);
            }
            else if (70 <= brightness && brightness < 80)
            {
                SetSeriaBrightness(8);
            }
            else if (80 <= brightness && brightness < 90)
            {
                SetSeriaBrightness(9);
            }
            else if (90 <= brightness && brightness <= 100)
            {
                SetSeriaBrightness(26);
            }
        }

        /// <summary>
        /// Forwards the banded Serial level with the fixed 40, skipped while the controller is
        /// null.
        /// </summary>
        private void SetSeriaBrightness(byte brightness)
        {
            if (_ledController != null)
            {
                _ledController.SetSeriaBrightness(brightness, 40);
            }
        }

        private void UpdateSeriaProgressLightLabel(double value)
        {
            if (SeriaProgressLabel != null)
            {
                SeriaProgressLabel.Content = $"{value}%";
            }
        }


        /// <summary>
        /// Only the label changes here. Nothing is saved or sent, since in this mode the device
        /// level comes from the volume loop.
        /// </summary>
        private void CinematicLightProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateCinematicProgressLightLabel(e.NewValue);
        }

        private void UpdateCinematicProgressLightLabel(double value)
        {
            if (CinematicProgressLabel != null)
            {
                CinematicProgressLabel.Content = $"{value}%";
            }
        }


        /// <summary>
        /// Saves the Customize level and sends its banded value.
        /// </summary>
        private void CustomizeLightProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateCustomizeProgressLightLabel(e.NewValue);

            _argbXml.Customize.Brightness = e.NewValue;
            SaveArgbConfig();

            SetCustomizeBrightnessDouble(e.NewValue);

        }

        /// <summary>
        /// Same banding as the other modes, ending at 26 for 90–100.
        /// </summary>
        private void SetCustomizeBrightnessDouble(double brightness)
        {
            if (0 <= brightness && brightness < 10)
            {
                SetCustomizeBrightness(1);
            }
            else if (10 <= brightness && brightness < 20)
            {
                SetCustomizeBrightness(2);
            }
            else if (20 <= brightness && brightness < 30)
            {
                SetCustomizeBrightness(3);
            }
            else if (30 <= brightness && brightness < 40)
            {
                SetCustomizeBrightness(4);
            }
            else if (40 <= brightness && brightness < 50)
            {
                SetCustomizeBrightness(5);
            }
            else if (50 <= brightness && brightness < 60)
            {
                SetCustomizeBrightness(6);
            }
            else if (60 <= brightness && brightness < 70)
            {
                SetCustomizeBrightness(7);
            }
            else if (70 <= brightness && brightness < 80)
            {
                SetCustomizeBrightness(8);
            }
            else if (80 <= brightness && brightness < 90)
            {
                SetCustomizeBrightness(9);
            }
            else if (90 <= brightness && brightness <= 100)
            {
                SetCustomizeBrightness(26);
            }
        }

        /// <summary>
        /// Unlike the other modes, this one passes only the level to SetCustomize, with no fixed
        /// second argument.
        /// </summary>
        private void SetCustomizeBrightness(byte brightness)
        {
            if (_ledController != null)
            {
                _ledController.SetCustomize(brightness);
            }
        }

        private void UpdateCustomizeProgressLightLabel(double value)
        {
            if (CustomizeProgressLabel != null)
            {
                CustomizeProgressLabel.Content = $"{value}%";
            }
        }

        #region 速度圆圈

        /// <summary>
        /// A press sets the drag flag, captures the mouse and applies the clicked position straight
        /// away, just as the brightness bars do.
        /// </summary>
        private void RainbowSpeedProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isRainbowSpeedProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateRainbowSpeedProgressValue(sender, e);
        }

        private void RunwaySpeedProgressMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isRunwaySpeedProgress = true;
            ((ProgressBar)sender).CaptureMouse();
            UpdateRunwaySpeedProgressValue(sender, e);
        }

        /// <summary>
        /// Follows the pointer only while this bar's drag flag is set.
        /// </summary>
        private void RainbowSpeedProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isRainbowSpeedProgress)
            {
                UpdateRainbowSpeedProgressValue(sender, e);
            }
        }

        private void RunwaySpeedProgressMouseMove(object sender, MouseEventArgs e)
        {
            if (isRunwaySpeedProgress)
            {
                UpdateRunwaySpeedProgressValue(sender, e);
            }
        }

        /// <summary>
        /// Releasing the button, on or off the bar, ends that speed drag and its mouse capture.
        /// </summary>
        private void RainbowSpeedProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isRainbowSpeedProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }

        private void RunwaySpeedProgressMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isRunwaySpeedProgress = false;
            ((ProgressBar)sender).ReleaseMouseCapture();
        }

        /// <summary>
        /// Uses the same pointer-to-value mapping as the brightness bars. Assigning Value triggers
        /// RainbowSpeedProgressValueChanged, which saves the speed and sends it.
        /// </summary>
        private void UpdateRainbowSpeedProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateRainbowProgressSpeedLabel(progressBar.Value);


            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }
        }

        /// <summary>
        /// Same mapping for the Runway speed bar; the save and the device update happen in its
        /// ValueChanged handler.
        /// </summary>
        private void UpdateRunwaySpeedProgressValue(object sender, MouseEventArgs e)
        {
            var progressBar = (ProgressBar)sender;
            var position = e.GetPosition(progressBar);
            var newValue = (int)Math.Round(position.X / progressBar.ActualWidth * (progressBar.Maximum - progressBar.Minimum) + progressBar.Minimum);
            progressBar.Value = Math.Max(Math.Min(newValue, progressBar.Maximum), progressBar.Minimum);
            UpdateRunwayProgressSpeedLabel(progressBar.Value);

            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }
        }

        /// <summary>
        /// Besides saving and sending the speed, this handler re-enables the restore button, unless
        /// BtnDefault is 1, which it resets instead. Because of that, Recover_Click must disable
        /// the button only after it has set the speed bar.
        /// </summary>
        private void RainbowSpeedProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateRainbowProgressSpeedLabel(e.NewValue);

            _argbXml.Rainbow.Speed = e.NewValue;
            SaveArgbConfig();

            SetRainbowSpeedDouble(e.NewValue);
            if (BtnDefault == 1)
            {
                BtnDefault = 0;
            }
            else
            {
                DefaultButton.IsEnabled = true;
                DefaultButton.Style = (Style)FindResource("NoHoverButtonStyle");
            }
        }

        /// <summary>
        /// Inverts and scales the 0–100 speed onto 0–255, so a faster setting gives a smaller byte.
        /// For example, 50 gives 255 − 127.5 = 127.5, which the byte cast truncates to 127; 0 gives
        /// 255 and 100 gives 0.
        /// </summary>
        private void SetRainbowSpeedDouble(double speed)
        {
            SetRainbowSpeed((byte)(255 - (255 * speed / 100)));
        }

        /// <summary>
        /// Passes the fixed 40 first and the converted speed second, the opposite order from the
        /// brightness calls; skipped while the controller is null.
        /// </summary>
        private void SetRainbowSpeed(byte speed)
        {
            if (_ledController != null)
            {
                _ledController.SetRainbowSpeed(40, speed);
            }
        }

        /// <summary>
        /// Saves the Runway speed and sends its inverted value.
        /// </summary>
        private void RunwaySpeedProgressValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateRunwayProgressSpeedLabel(e.NewValue);

            _argbXml.Runway.Speed = e.NewValue;
            SaveArgbConfig();

            SetRunwaySpeedDouble(e.NewValue);

        }

        /// <summary>
        /// Inverts on a 0–100 scale without stretching it, so 30 sends 70, 100 sends 0 and 0 sends
        /// 100. The int cast drops any fraction first.
        /// </summary>
        private void SetRunwaySpeedDouble(double speed)
        {
            int speedOut = (int)(100 - speed);
            SetRunwaySpeed((byte)speedOut);
        }

        /// <summary>
        /// Sends the fixed 40 and then the speed, and only once the controller exists.
        /// </summary>
        private void SetRunwaySpeed(byte speed)
        {
            if (_ledController != null)
            {
                _ledController.SetRunwaySpeed(40, speed);
            }
        }

        /// <summary>
        /// Shows the speed as a percent, for example "50%", once the label field exists.
        /// </summary>
        private void UpdateRainbowProgressSpeedLabel(double value)
        {
            if (RainbowSpeedProgressLabel != null)
            {
                RainbowSpeedProgressLabel.Content = $"{value}%";
            }
        }

        /// <summary>
        /// Shows the Runway speed as a percent, with the same null check as the other labels.
        /// </summary>
        private void UpdateRunwayProgressSpeedLabel(double value)
        {
            if (RunwaySpeedProgressLabel != null)
            {
                RunwaySpeedProgressLabel.Content = $"{value}%";
            }
        }

        #endregion


        /// <summary>
        /// Flag checked by every mouse-driven bar update and by RainbowSpeedProgressValueChanged. A
        /// value of 1 makes the next such update only reset it to 0 and leave the restore button
        /// unchanged, and any other value lets the update re-enable the button.
        /// </summary>
        private int BtnDefault = 0;


        // 创建太阳图标
        private DrawingImage CreateSunIcon()
        {
            // Parses the embedded XAML into a DrawingGroup; the cast throws if the markup's root
            // is anything else. The clip rectangle fixes the drawing's bounds, and the path
            // geometry is used as written.
            var geometry = (DrawingGroup)XamlReader.Parse(@"
<DrawingGroup xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
  <DrawingGroup.ClipGeometry>
    <RectangleGeometry Rect=""0,0,46.184,45.973"" />
  </DrawingGroup.ClipGeometry>
  <GeometryDrawing>
    <GeometryDrawing.Brush>
      <SolidColorBrush Color=""#FFCFCFCF"" Opacity=""1"" Transform=""1,0,0,1,-64,-66.04"" />
    </GeometryDrawing.Brush>
    <GeometryDrawing.Geometry>
      <PathGeometry FillRule=""Nonzero"" Transform=""1,0,0,1,-64,-66.04"" Figures=""M69.353,103.805L72.309,106.761 76.088,103 73.114,100.023 M84.994,112.01L89.194,112.01 89.194,105.821 84.994,105.821 M87.094,76.431A9.123,9.123,0,1,0,87.1,76.431L87.093,76.431 M103.887,91.126L110.187,91.126 110.187,86.926 103.887,86.926 M98.093,103.006L101.872,106.764 104.828,103.808 101.075,100.026 M104.833,74.247L101.877,71.291 98.1,75.05 101.081,78.031 M89.191,66.04L84.991,66.04 84.991,72.228 89.191,72.228 M70.3,86.927L64,86.927 64,91.127 70.3,91.127 M76.094,75.046L72.315,71.288 69.359,74.244 73.116,78.027z"" />
    </GeometryDrawing.Geometry>
  </GeometryDrawing>
</DrawingGroup>");
            // Wraps the drawing so it can be used wherever an ImageSource is expected.
            return new DrawingImage(geometry);
        }


        private DrawingImage CreateSvgIcon()
        {
            // Parses a nested DrawingGroup whose inner group carries the clip; the three
            // GeometryDrawing elements share one path and differ only in their transforms and
            // brushes.
            var geometry = (DrawingGroup)XamlReader.Parse(@"
<DrawingGroup xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>
  <DrawingGroup x:Name='DrawingLayer'>
    <DrawingGroup.ClipGeometry>
      <RectangleGeometry Rect='0,0,47.361,46.93' />
    </DrawingGroup.ClipGeometry>
    <GeometryDrawing>
      <GeometryDrawing.Brush>
        <SolidColorBrush Color='#fff' Opacity='0.4' Transform='6.12303176911189E-17,1,-1,6.12303176911189E-17,27.822,0' />
      </GeometryDrawing.Brush>
      <GeometryDrawing.Geometry>
        <PathGeometry FillRule='Nonzero' Transform='6.12303176911189E-17,1,-1,6.12303176911189E-17,27.822,0' Figures='M18.114,6.345A7,7,0,0,1,28.814,6.345L37.214,16.31A7,7,0,0,1,31.863,27.823L15.061,27.823A7,7,0,0,1,9.71,16.309z' />
      </GeometryDrawing.Geometry>
    </GeometryDrawing>
    <GeometryDrawing>
      <GeometryDrawing.Brush>
        <SolidColorBrush Color='#bfbfbf' Opacity='1' Transform='6.12303176911189E-17,1,-1,6.12303176911189E-17,37.003,0' />
      </GeometryDrawing.Brush>
      <GeometryDrawing.Geometry>
        <PathGeometry FillRule='Nonzero' Transform='6.12303176911189E-17,1,-1,6.12303176911189E-17,37.003,0' Figures='M18.114,6.345A7,7,0,0,1,28.814,6.345L37.214,16.31A7,7,0,0,1,31.863,27.823L15.061,27.823A7,7,0,0,1,9.71,16.309z' />
      </GeometryDrawing.Geometry>
    </GeometryDrawing>
    <GeometryDrawing>
      <GeometryDrawing.Brush>
        <SolidColorBrush Color='#bfbfbf' Opacity='1' Transform='6.12303176911189E-17,1,-1,6.12303176911189E-17,47.361,0' />
      </GeometryDrawing.Brush>
      <GeometryDrawing.Geometry>
        <PathGeometry FillRule='Nonzero' Transform='6.12303176911189E-17,1,-1,6.12303176911189E-17,47.361,0' Figures='M18.114,6.345A7,7,0,0,1,28.814,6.345L37.214,16.31A7,7,0,0,1,31.863,27.823L15.061,27.823A7,7,0,0,1,9.71,16.309z' />
      </GeometryDrawing.Geometry>
    </GeometryDrawing>
  </DrawingGroup>
</DrawingGroup>");
            return new DrawingImage(geometry);
        }

        DrawingImage CreateRestoreIcon()
        {
            // Parses the restore glyph from XAML. The inner transform moves the two path pieces
            // back into the 10.248 × 10.263 clip area.
            var geometry = (DrawingGroup)XamlReader.Parse(@"
<DrawingGroup xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>
  <DrawingGroup x:Name='DrawingLayer'>
    <DrawingGroup.ClipGeometry>
      <RectangleGeometry Rect='0,0,10.248,10.263' />
    </DrawingGroup.ClipGeometry>
    <DrawingGroup Transform='1,0,0,1,-15.05,-15.75'>
      <GeometryDrawing>
        <GeometryDrawing.Brush>
          <SolidColorBrush Color='#FFFFFFFF' Opacity='1' Transform='1,0,0,1,0,-205.324' />
        </GeometryDrawing.Brush>
        <GeometryDrawing.Geometry>
          <PathGeometry FillRule='Nonzero' Transform='1,0,0,1,0,-205.324' Figures='M22.3,231.187L15.99,231.187A0.79,0.79,0,0,1,15.201,230.398L15.201,224.089A0.79,0.79,0,0,1,15.99,223.3L22.3,223.3A0.79,0.79,0,0,1,23.089,224.089L23.089,230.4A0.788,0.788,0,0,1,22.301,231.189z M16.082,230.306L22.208,230.306 22.208,224.18 16.081,224.18z' />
        </GeometryDrawing.Geometry>
      </GeometryDrawing>
      <GeometryDrawing>
        <GeometryDrawing.Brush>
          <SolidColorBrush Color='#FFFFFFFF' Opacity='1' Transform='1,0,0,1,-203.938,0' />
        </GeometryDrawing.Brush>
        <GeometryDrawing.Geometry>
          <PathGeometry FillRule='Nonzero' Transform='1,0,0,1,-203.938,0' Figures='M228.3,23.788L226.586,23.788 226.586,22.907 228.208,22.907 228.208,16.781 222.082,16.781 222.082,18.417 221.2,18.417 221.2,16.689A0.79,0.79,0,0,1,221.989,15.9L228.3,15.9A0.79,0.79,0,0,1,229.089,16.689L229.089,23A0.789,0.789,0,0,1,228.3,23.788z' />
        </GeometryDrawing.Geometry>
      </GeometryDrawing>
    </DrawingGroup>
  </DrawingGroup>
</DrawingGroup>");
            return new DrawingImage(geometry);
        }

        /// <summary>
        /// Builds the maximize glyph in code rather than by parsing. The fill-less, stroke-less
        /// 10×10 rectangle draws nothing, but it fixes the drawing's bounds at the full 10×10,
        /// which matches the 10×10 Image in the button.
        /// </summary>
        DrawingImage CreateMaximizeIcon()
        {
            // 创建一个绘图组
            DrawingGroup drawingGroup = new DrawingGroup();

            // 设置剪辑几何形状
            drawingGroup.ClipGeometry = new RectangleGeometry(new Rect(0, 0, 10, 10));

            // 创建一个矩形背景
            GeometryDrawing backgroundDrawing = new GeometryDrawing(
                null,
                null,
                new RectangleGeometry(new Rect(0, 0, 10, 10), 2, 2)
            );
            drawingGroup.Children.Add(backgroundDrawing);

            // 创建一个描边矩形，与背景矩形边线中心重合
            GeometryDrawing strokeDrawing = new GeometryDrawing(
                null,
                new Pen(
                    new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)),
                    1.4
                )
                {
                    // The stroke rectangle is inset by 0.7, half the 1.4 pen width, so the centred
                    // stroke stays inside the 10×10 clip: 0.7 + 8.6 = 9.3, plus 0.7 of stroke
                    // reaches exactly 10.
                    StartLineCap = PenLineCap.Round,
                    EndLineCap = PenLineCap.Round,
                    LineJoin = PenLineJoin.Round
                },
                new RectangleGeometry(new Rect(0.7, 0.7, 8.6, 8.6), 1.3, 1.3)
            );
            drawingGroup.Children.Add(strokeDrawing);


            // 创建最终的 DrawingImage
            DrawingImage drawingImage = new DrawingImage(drawingGroup);
            // Freezing makes the image read-only, so WPF can share it and skip change tracking.
            drawingImage.Freeze();
            return drawingImage;
        }

        /// <summary>
        /// Keeps the custom title bar as wide as the window, so the caption buttons stay pinned to
        /// the right edge.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CustomHeader.Width = this.ActualWidth;
        }

        /// <summary>
        /// Hides the window rather than minimizing it to the taskbar; the window object, its
        /// settings and any running volume loop stay alive.
        /// </summary>
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }



        /// <summary>
        /// Toggles between maximized and normal and shows the icon for the opposite action: restore
        /// while maximized, maximize otherwise.
        /// </summary>
        private void MaximizeRestoreButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                DrawingImageSource = _maximizeIcon;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                DrawingImageSource = _restoreIcon;
            }
        }


        /// <summary>
        /// Also only hides the window, so it is not closed and its state and background loop keep
        /// running.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Restores the defaults in an order that matters. Selecting Rainbow shows its bars and
        /// stops any volume loop. Setting both bars to 50 saves and sends the values through their
        /// ValueChanged handlers, and the speed handler re-enables the button along the way.
        /// Disabling the button and giving it DefaultButtonStyle therefore has to come last. If
        /// Rainbow is already selected, no SelectionChanged occurs, and if a bar is already 50 its
        /// handler does not run.
        /// </summary>
        private void Recover_Click(object sender, RoutedEventArgs e)
        {
            ModeComboBox.SelectedItem = "Rainbow(彩虹模式)";

            RainbowLightBar.Value = 50;
            RainbowSpeedBar.Value = 50;

            DefaultButton.IsEnabled = false;
            DefaultButton.Style = (Style)FindResource("DefaultButtonStyle");
        }
    }
}
