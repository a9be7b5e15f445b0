/*
 * Exposes themed images as static read-only properties, grouped into nested classes by screen or
 * control family. Each getter passes a fixed dotted key to ImagesManager.GetImage, which hands it
 * to Themes.ThemeResourceManager. The image a caller gets therefore depends on what that manager
 * yields for the key at the moment of the read. No class here has a field or cache, so every read
 * goes back to the theme manager. The array properties in Control build a new array on each read,
 * calling GetImage once per frame in the listed order.
 */
using System.Drawing;

namespace VALDENOR.Resources
{
    public partial class ImagesManager
    {
        /// <summary>
        /// Images for the setup pages. Their keys mostly begin with Setup, and the power and
        /// battery entries share the Setup.Power group. The unqualified GetImage calls reach the
        /// outer ImagesManager.GetImage, because a nested class can use its container's internal
        /// static members.
        /// </summary>
        public class Setup
        {
            // Power Manager
            public static Image BrightnessHigh
            {
                // BrightnessHigh is paired with BrightnessLow below; both come from the
                // Setup.Power key group and are resolved again on every read.
                get
                {
                    return GetImage("Setup.Power.BrightnessHigh");
                }
            }

            /// <summary>
            /// Low-brightness counterpart of BrightnessHigh, in the same Setup.Power group.
            /// </summary>
            public static Image BrightnessLow
            {
                get
                {
                    return GetImage("Setup.Power.BrightnessLow");
                }
            }

            /// <summary>
            /// Plain progress bar image. ProgressBarSolid below is a separate key, not something
            /// derived from this image.
            /// </summary>
            public static Image ProgressBar
            {
                get
                {
                    return GetImage("Setup.Power.ProgressBar");
                }
            }

            /// <summary>
            /// Solid variant of ProgressBar, looked up under its own key.
            /// </summary>
            public static Image ProgressBarSolid
            {
                get
                {
                    return GetImage("Setup.Power.ProgressBarSolid");
                }
            }

            // Battery
            public static Image High
            {
                // The battery images reuse the Setup.Power group rather than a battery group. High
                // pairs with HighActive for the active state.
                get
                {
                    return GetImage("Setup.Power.High");
                }
            }

            /// <summary>
            /// Active-state counterpart of High, read from its own key.
            /// </summary>
            public static Image HighActive
            {
                get
                {
                    return GetImage("Setup.Power.HighActive");
                }
            }

            /// <summary>
            /// Normal-state counterpart of LowActive, in the Setup.Power group.
            /// </summary>
            public static Image Low
            {
                get
                {
                    return GetImage("Setup.Power.Low");
                }
            }

            /// <summary>
            /// Active-state counterpart of Low.
            /// </summary>
            public static Image LowActive
            {
                get
                {
                    return GetImage("Setup.Power.LowActive");
                }
            }

            // Setup
            public static Image PnlBackGround
            {
                // Panel background, kept directly under the Setup prefix rather than in a
                // subgroup. SetupPanelBack further down reads a different key.
                get
                {
                    return GetImage("Setup.PnlBackGround");
                }
            }

            // Set Main Controls
            public static Image MainBtn_Communication
            {
                // The MainBtn properties drop the SetupBtn_ prefix that their key segments carry
                // under Setup.SetupMainBtn.
                get
                {
                    return GetImage("Setup.SetupMainBtn.SetupBtn_Communication");
                }
            }

            /// <summary>
            /// Main-button image for personalization, from the Setup.SetupMainBtn group.
            /// </summary>
            public static Image MainBtn_Personalization
            {
                get
                {
                    return GetImage("Setup.SetupMainBtn.SetupBtn_Personalization");
                }
            }

            /// <summary>
            /// Main-button image for service, in the same Setup.SetupMainBtn group.
            /// </summary>
            public static Image MainBtn_Service
            {
                get
                {
                    return GetImage("Setup.SetupMainBtn.SetupBtn_Service");
                }
            }

            /// <summary>
            /// Main-button image for the power manager entry in Setup.SetupMainBtn.
            /// </summary>
            public static Image MainBtn_PowerManager
            {
                get
                {
                    return GetImage("Setup.SetupMainBtn.SetupBtn_PowerManager");
                }
            }

            /// <summary>
            /// Main-button info image, the last of the Setup.SetupMainBtn group here.
            /// Setup_SystemInfo reads a different key.
            /// </summary>
            public static Image MainBtn_Info
            {
                get
                {
                    return GetImage("Setup.SetupMainBtn.SetupBtn_Info");
                }
            }

            /// <summary>
            /// The property name says ControlSettings, but the key is just Setup.Control.
            /// </summary>
            public static Image Setup_ControlSettings
            {
                get
                {
                    return GetImage("Setup.Control");
                }
            }

            /// <summary>
            /// Top-level Setup image for the 24V supply. It is distinct from the ControlCenter and
            /// StatusBar supply images, which read their own keys.
            /// </summary>
            public static Image Setup_Supply24V
            {
                get
                {
                    return GetImage("Setup.Supply24V");
                }
            }

            /// <summary>
            /// Top-level Setup communication image. The Communication region below holds the
            /// separate per-link icons.
            /// </summary>
            public static Image Setup_Communication
            {
                get
                {
                    return GetImage("Setup.Communication");
                }
            }

            /// <summary>
            /// Display entry image, directly under the Setup prefix.
            /// </summary>
            public static Image Setup_Display
            {
                get
                {
                    return GetImage("Setup.Display");
                }
            }

            /// <summary>
            /// Sensor library entry image, directly under the Setup prefix.
            /// </summary>
            public static Image Setup_SensorLib
            {
                get
                {
                    return GetImage("Setup.SensorLib");
                }
            }

            /// <summary>
            /// Top-level service image. Its key uses the singular Service, while the Service region
            /// further down reads from Setup.Services.
            /// </summary>
            public static Image Setup_Service
            {
                get
                {
                    return GetImage("Setup.Service");
                }
            }

            /// <summary>
            /// Top-level personalization image. The Personalization region holds the images for its
            /// sub-items.
            /// </summary>
            public static Image Setup_Personalization
            {
                get
                {
                    return GetImage("Setup.Personalization");
                }
            }

            /// <summary>
            /// System info entry image, directly under the Setup prefix.
            /// </summary>
            public static Image Setup_SystemInfo
            {
                get
                {
                    return GetImage("Setup.SystemInfo");
                }
            }

            /// <summary>
            /// Power grid entry image, directly under the Setup prefix.
            /// </summary>
            public static Image Setup_PowerGrid
            {
                get
                {
                    return GetImage("Setup.PowerGrid");
                }
            }

            /// <summary>
            /// Reads the same key as Setup_CustomLanguage further down, so both properties return
            /// whatever the theme manager yields for that one key.
            /// </summary>
            public static Image CustomLanguage
            {
                get
                {
                    return GetImage("Setup.Personalization.CustomLanguage");
                }
            }

            /// <summary>
            /// Calls ImagesManager.GetImage explicitly. This is the same method that the
            /// unqualified calls in this class reach.
            /// </summary>
            public static Image Bottom_Left_Back
            {
                get
                {
                    return ImagesManager.GetImage("Setup.SetupBottomLeft");
                }
            }

            /// <summary>
            /// Right-hand bottom background, the counterpart of Bottom_Left_Back, also called with
            /// the explicit class name.
            /// </summary>
            public static Image Bottom_Right_Back
            {
                get
                {
                    return ImagesManager.GetImage("Setup.SetupBottomRight");
                }
            }

            /// <summary>
            /// Setup panel background, separate from PnlBackGround, which reads another key.
            /// </summary>
            public static Image SetupPanelBack
            {
                get
                {
                    return GetImage("Setup.SetupPanelBack");
                }
            }

            #region CloudService
            /// <summary>
            /// Group image for cloud services. Its key repeats CloudService as both the group
            /// segment and the item segment.
            /// </summary>
            public static Image CloudServices
            {
                get
                {
                    return GetImage("Setup.CloudService.CloudService");
                }
            }

            /// <summary>
            /// Plain cloud image, paired with CloudError for the failure state.
            /// </summary>
            public static Image Cloud
            {
                get 
                {
                    return GetImage("Setup.CloudService.Cloud");       
                }    
            }

            /// <summary>
            /// Error-state cloud image in the Setup.CloudService group.
            /// </summary>
            public static Image CloudError
            {
                get 
                {
                    return GetImage("Setup.CloudService.CloudError");
                }    
            }

            /// <summary>
            /// Follow image. Its key segment is lower-case follow, unlike most key segments in this
            /// file.
            /// </summary>
            public static Image CloudService_Follow
            {
                get
                {
                    return GetImage("Setup.CloudService.follow");
                }
            }

            /// <summary>
            /// Counterpart of CloudService_Follow. Its key segment is lower-case unfollow.
            /// </summary>
            public static Image CloudService_UnFollow
            {
                get
                {
                    return GetImage("Setup.CloudService.unfollow");
                }
            }

            /// <summary>
            /// QR code image, read from the CloudService group.
            /// </summary>
            public static Image CloudService_QrCode
            {
                get
                {
                    return GetImage("Setup.CloudService.QRCode");
                }
            }

            /// <summary>
            /// The property name says Logo, but the key segment is QRCodeLogo in the CloudService
            /// group.
            /// </summary>
            public static Image CloudService_Logo
            {
                get
                {
                    return GetImage("Setup.CloudService.QRCodeLogo");
                }
            }


            #endregion

            #region Service
            /// <summary>
            /// The service action keys use the plural Setup.Services group, while the top-level
            /// image above uses Setup.Service.
            /// </summary>
            public static Image Setup_Calibrate
            {
                get
                {
                    return GetImage("Setup.Services.Calibrate");
                }
            }

            /// <summary>
            /// Cancel-zero action image in Setup.Services. General.CancelZero is a separate key.
            /// </summary>
            public static Image Setup_CancelZero
            {
                get
                {
                    return GetImage("Setup.Services.CancelZero");
                }
            }

            /// <summary>
            /// Restore action image in Setup.Services. General.Restore is a separate key.
            /// </summary>
            public static Image Setup_Restore
            {
                get
                {
                    return GetImage("Setup.Services.Restore");
                }
            }
            #endregion


            #region DataManagement
            /// <summary>
            /// Button background for data management. Menu.SetupBtnBackground is a separate key.
            /// </summary>
            public static Image BtnBackground
            {
                get
                {
                    return GetImage("Setup.DataManagement.DataManagerBtnBackground");
                }
            }

            /// <summary>
            /// File icon in the Setup.DataManagement group.
            /// </summary>
            public static Image FileIcon
            {
                get
                {
                    return GetImage("Setup.DataManagement.FileIcon");
                }
            }

            /// <summary>
            /// Snapshot entry for data management. It is distinct from the General.Snapshot and
            /// ControlCenter.Snapshot keys.
            /// </summary>
            public static Image DataManage_Snapshot
            {
                get
                {
                    return GetImage("Setup.DataManagement.Snapshot");
                }
            }

            /// <summary>
            /// Data logger entry in the Setup.DataManagement group.
            /// </summary>
            public static Image DataManage_DataLogger
            {
                get
                {
                    return GetImage("Setup.DataManagement.DataLogger");
                }
            }
            #endregion

            #region Update
            /// <summary>
            /// DD package image in the Setup.Update group.
            /// </summary>
            public static Image DDPackage
            {
                get
                {
                    return GetImage("Setup.Update.DDPackage");
                }
            }

            /// <summary>
            /// Language package image in the Setup.Update group.
            /// </summary>
            public static Image LanguagePackage
            {
                get
                {
                    return GetImage("Setup.Update.LanguagePackage");
                }
            }

            /// <summary>
            /// Download action image, paired with CancelDownloading.
            /// </summary>
            public static Image Download
            {
                get
                {
                    return GetImage("Setup.Update.Download");
                }
            }

            /// <summary>
            /// The property is named CancelDownloading, while the key is just Setup.Update.Cancel.
            /// </summary>
            public static Image CancelDownloading
            {
                get
                {
                    return GetImage("Setup.Update.Cancel");
                }
            }

            /// <summary>
            /// Install action image in the Setup.Update group.
            /// </summary>
            public static Image Install
            {
                get
                {
                    return GetImage("Setup.Update.Install");
                }
            }
            #endregion

            #region Communication
            /// <summary>
            /// Per-link icons for the communication page, all under Setup.Communication.
            /// </summary>
            public static Image WifiIcon
            {
                get
                {
                    return GetImage("Setup.Communication.Wifi");
                }
            }

            /// <summary>
            /// Bluetooth icon. Its key segment is spelled BlueTooth, matching the property name.
            /// </summary>
            public static Image BlueToothIcon
            {
                get
                {
                    return GetImage("Setup.Communication.BlueTooth");
                }
            }

            /// <summary>
            /// Network icon in the Setup.Communication group.
            /// </summary>
            public static Image NetworkIcon
            {
                get
                {
                    return GetImage("Setup.Communication.Network");
                }
            }
            #endregion

            #region Personalization
            /// <summary>
            /// The property says DatetimeEditBackground, while the key segment is
            /// DateTimeBackground.
            /// </summary>
            public static Image DatetimeEditBackground
            {
                get
                {
                    return GetImage("Setup.Personalization.DateTimeBackground");
                }
            }

            /// <summary>
            /// Left custom-unit image. Each of the four custom-unit properties reads its own key,
            /// including the active forms.
            /// </summary>
            public static Image Setup_CustomUnitLeft
            {
                get
                {
                    return GetImage("Setup.Personalization.CustomUnitLeft");
                }
            }

            /// <summary>
            /// Active-state counterpart of Setup_CustomUnitLeft.
            /// </summary>
            public static Image Setup_CustomUnitLeftActive
            {
                get
                {
                    return GetImage("Setup.Personalization.CustomUnitLeftActive");
                }
            }

            /// <summary>
            /// Right custom-unit image, the mirror of Setup_CustomUnitLeft.
            /// </summary>
            public static Image Setup_CustomUnitRight
            {
                get
                {
                    return GetImage("Setup.Personalization.CustomUnitRight");
                }
            }

            /// <summary>
            /// Active-state counterpart of Setup_CustomUnitRight.
            /// </summary>
            public static Image Setup_CustomUnitRightActive
            {
                get
                {
                    return GetImage("Setup.Personalization.CustomUnitRightActive");
                }
            }

            /// <summary>
            /// Temperature unit item image in the Personalization group.
            /// </summary>
            public static Image Setup_TemperatureUnit
            {
                get
                {
                    return GetImage("Setup.Personalization.TemperatureUnit");
                }
            }

            /// <summary>
            /// Date and time item image, separate from DatetimeEditBackground.
            /// </summary>
            public static Image Setup_DateTime
            {
                get
                {
                    return GetImage("Setup.Personalization.DateTime");
                }
            }

            /// <summary>
            /// Brightness item image. The Setup.Power brightness images are separate keys.
            /// </summary>
            public static Image Setup_Brightness
            {
                get
                {
                    return GetImage("Setup.Personalization.Brightness");
                }
            }

            /// <summary>
            /// Sound item image, grouped with the volume images below.
            /// </summary>
            public static Image Setup_Sound
            {
                get 
                {
                    return GetImage("Setup.Personalization.Sound");
                }
            }

            /// <summary>
            /// Language item image. Setup_CustomLanguage reads a different key.
            /// </summary>
            public static Image Setup_Language
            {
                get
                {
                    return GetImage("Setup.Personalization.Language");
                }
            }

            /// <summary>
            /// Theme item image in the Personalization group.
            /// </summary>
            public static Image Setup_Theme
            {
                get
                {
                    return GetImage("Setup.Personalization.Theme");
                }
            }

            /// <summary>
            /// Data safe item image in the Personalization group.
            /// </summary>
            public static Image Setup_DataSafe
            {
                get
                {
                    return GetImage("Setup.Personalization.DataSafe");
                }
            }

            /// <summary>
            /// Screen saver item image in the Personalization group.
            /// </summary>
            public static Image Setup_ScreenSaver
            {
                get
                {
                    return GetImage("Setup.Personalization.ScreenSaver");
                }
            }

            /// <summary>
            /// Volume-down image, paired with Setup_VolumeUp.
            /// </summary>
            public static Image Setup_VolumeDown
            {
                get 
                {
                    return GetImage("Setup.Personalization.VolumeDown");
                }
            }

            /// <summary>
            /// Volume-up image, paired with Setup_VolumeDown.
            /// </summary>
            public static Image Setup_VolumeUp
            {
                get
                {
                    return GetImage("Setup.Personalization.VolumeUp");
                }
            }

            /// <summary>
            /// Shares its key with CustomLanguage, so whatever the theme supplies for that key
            /// appears through both properties.
            /// </summary>
            public static Image Setup_CustomLanguage
            {
                get 
                {
                    return GetImage("Setup.Personalization.CustomLanguage");
                }
            }

            /// <summary>
            /// The orientation images come in normal and active pairs. The active keys in this
            /// group add an _Active suffix.
            /// </summary>
            public static Image Setup_Vertical
            {
                get 
                {
                    return GetImage("Setup.Personalization.Vertical");
                }
            }

            /// <summary>
            /// Active form of Setup_Vertical. Its key uses Vertical_Active with an underscore,
            /// while the property name has none.
            /// </summary>
            public static Image Setup_VerticalActive
            {
                get 
                {
                    return GetImage("Setup.Personalization.Vertical_Active");
                }
            }

            /// <summary>
            /// Horizontal-left orientation image.
            /// </summary>
            public static Image Setup_HorizontalLeft
            {
                get 
                {
                    return GetImage("Setup.Personalization.HorizontalLeft");
                }
            }

            /// <summary>
            /// Active form of Setup_HorizontalLeft, with the key suffix _Active.
            /// </summary>
            public static Image Setup_HorizontalLeftActive
            {
                get 
                {
                    return GetImage("Setup.Personalization.HorizontalLeft_Active");
                }
            }

            /// <summary>
            /// Horizontal-right orientation image.
            /// </summary>
            public static Image Setup_HorizontalRight
            {
                get 
                {
                    return GetImage("Setup.Personalization.HorizontalRight");
                }
            }

            /// <summary>
            /// Active form of Setup_HorizontalRight, with the key suffix _Active.
            /// </summary>
            public static Image Setup_HorizontalRightActive
            {
                get 
                {
                    return GetImage("Setup.Personalization.HorizontalRight_Active");
                }
            }

            /// <summary>
            /// Reversed vertical orientation image.
            /// </summary>
            public static Image Setup_VerticalReversed
            {
                get 
                {
                    return GetImage("Setup.Personalization.VerticalReversed");
                }
            }

            /// <summary>
            /// Active form of Setup_VerticalReversed, with the key suffix _Active.
            /// </summary>
            public static Image Setup_VerticalReversedActive
            {
                get 
                {
                    return GetImage("Setup.Personalization.VerticalReversed_Active");
                }
            }
            #endregion
        }

        /// <summary>
        /// Static holder for the images under the SDC prefix. Control.Menu has its own, separate
        /// SDC_ keys.
        /// </summary>
        public static class SDC
        {
            /// <summary>
            /// Communication status image. Control.Menu.SDC_CommStatus reads a different key.
            /// </summary>
            public static Image CommStatus
            {
                get
                {
                    return GetImage("SDC.CommStatus");
                }
            }

            /// <summary>
            /// Device status image. Control.Menu.SDC_DeviceStatus is a separate key.
            /// </summary>
            public static Image DeviceStatus
            {
                get
                {
                    return GetImage("SDC.DeviceStatus");
                }
            }

            /// <summary>
            /// Help image. Control.Menu.SDC_Help is a separate key.
            /// </summary>
            public static Image Help
            {
                get
                {
                    return GetImage("SDC.Help");
                }
            }

            /// <summary>
            /// Temperature reference image under SDC. Control.Menu.SDC_Ref is a separate key.
            /// </summary>
            public static Image TemperatureRef
            {
                get
                {
                    return GetImage("SDC.TemperatureRef");
                }
            }
        }


        /// <summary>
        /// Top-level Menu images. This is not the same class as Control.Menu, which reads
        /// Control.Menu keys; inside Control, the name Menu refers to the nested class instead.
        /// </summary>
        public static class Menu
        {
            /// <summary>
            /// The snapshot images sit under Menu.Snapshot, as plain and Active pairs.
            /// </summary>
            public static Image Snapshot_Left
            {
                get
                {
                    return GetImage("Menu.Snapshot.Left");
                }
            }

            /// <summary>
            /// Active form of Snapshot_Left.
            /// </summary>
            public static Image Snapshot_LeftActive
            {
                get
                {
                    return GetImage("Menu.Snapshot.LeftActive");
                }
            }

            /// <summary>
            /// Page number image in the Menu.Snapshot group.
            /// </summary>
            public static Image Snapshot_PageNumber
            {
                get
                {
                    return GetImage("Menu.Snapshot.PageNumber");
                }
            }

            /// <summary>
            /// Right snapshot image, the mirror of Snapshot_Left.
            /// </summary>
            public static Image Snapshot_Right
            {
                get
                {
                    return GetImage("Menu.Snapshot.Right");
                }
            }

            /// <summary>
            /// Active form of Snapshot_Right.
            /// </summary>
            public static Image Snapshot_RightActive
            {
                get
                {
                    return GetImage("Menu.Snapshot.RightActive");
                }
            }

            /// <summary>
            /// Plain setup image. Each of the five properties after it names one active position.
            /// </summary>
            public static Image Snapshot_Setup
            {
                get
                {
                    return GetImage("Menu.Snapshot.Setup");
                }
            }

            /// <summary>
            /// Active setup image for the centre position.
            /// </summary>
            public static Image Snapshot_SetupCenterActive
            {
                get
                {
                    return GetImage("Menu.Snapshot.SetupCenterActive");
                }
            }

            /// <summary>
            /// Active setup image for the down position.
            /// </summary>
            public static Image Snapshot_SetupDownActive
            {
                get
                {
                    return GetImage("Menu.Snapshot.SetupDownActive");
                }
            }

            /// <summary>
            /// Active setup image for the left position.
            /// </summary>
            public static Image Snapshot_SetupLeftActive
            {
                get
                {
                    return GetImage("Menu.Snapshot.SetupLeftActive");
                }
            }

            /// <summary>
            /// Active setup image for the right position.
            /// </summary>
            public static Image Snapshot_SetupRightActive
            {
                get
                {
                    return GetImage("Menu.Snapshot.SetupRightActive");
                }
            }

            /// <summary>
            /// Active setup image for the up position.
            /// </summary>
            public static Image Snapshot_SetupUpActive
            {
                get
                {
                    return GetImage("Menu.Snapshot.SetupUpActive");
                }
            }

            /// <summary>
            /// The menu entries below come in plain and Active pairs, with an Active suffix and no
            /// underscore.
            /// </summary>
            public static Image Communicator
            {
                get
                {
                    return GetImage("Menu.Communicator");
                }
            }

            /// <summary>
            /// Active form of Communicator.
            /// </summary>
            public static Image CommunicatorActive
            {
                get
                {
                    return GetImage("Menu.CommunicatorActive");
                }
            }

            /// <summary>
            /// Data log entry, paired with DatalogActive.
            /// </summary>
            public static Image Datalog
            {
                get
                {
                    return GetImage("Menu.Datalog");
                }
            }

            /// <summary>
            /// Active form of Datalog.
            /// </summary>
            public static Image DatalogActive
            {
                get
                {
                    return GetImage("Menu.DatalogActive");
                }
            }

            /// <summary>
            /// Files entry, paired with FilesActive.
            /// </summary>
            public static Image Files
            {
                get
                {
                    return GetImage("Menu.Files");
                }
            }

            /// <summary>
            /// Active form of Files.
            /// </summary>
            public static Image FilesActive
            {
                get
                {
                    return GetImage("Menu.FilesActive");
                }
            }

            /// <summary>
            /// Leak test entry. General.LeakTest is a separate key.
            /// </summary>
            public static Image LeakTest
            {
                get
                {
                    return GetImage("Menu.LeakTest");
                }
            }

            /// <summary>
            /// Active form of LeakTest.
            /// </summary>
            public static Image LeakTestActive
            {
                get
                {
                    return GetImage("Menu.LeakTestActive");
                }
            }

            /// <summary>
            /// The property is MainMenu and the key is Menu.Menu. It has no Active pair in this
            /// class.
            /// </summary>
            public static Image MainMenu
            {
                get
                {
                    return GetImage("Menu.Menu");
                }
            }

            /// <summary>
            /// PSV entry, paired with PSVActive.
            /// </summary>
            public static Image PSV
            {
                get
                {
                    return GetImage("Menu.PSV");
                }
            }

            /// <summary>
            /// Active form of PSV.
            /// </summary>
            public static Image PSVActive
            {
                get
                {
                    return GetImage("Menu.PSVActive");
                }
            }

            /// <summary>
            /// Settings entry, paired with SettingsActive.
            /// </summary>
            public static Image Settings
            {
                get
                {
                    return GetImage("Menu.Settings");
                }
            }

            /// <summary>
            /// Active form of Settings.
            /// </summary>
            public static Image SettingsActive
            {
                get
                {
                    return GetImage("Menu.SettingsActive");
                }
            }

            /// <summary>
            /// Setup app background, with no active pair.
            /// </summary>
            public static Image SetupAppBackground
            {
                get
                {
                    return GetImage("Menu.SetupAppBackground");
                }
            }

            /// <summary>
            /// Setup button background. Setup.BtnBackground reads a different key.
            /// </summary>
            public static Image SetupBtnBackground
            {
                get
                {
                    return GetImage("Menu.SetupBtnBackground");
                }
            }

            /// <summary>
            /// Task entry, paired with TaskActive.
            /// </summary>
            public static Image Task
            {
                get
                {
                    return GetImage("Menu.Task");
                }
            }

            /// <summary>
            /// Active form of Task.
            /// </summary>
            public static Image TaskActive
            {
                get
                {
                    return GetImage("Menu.TaskActive");
                }
            }

            /// <summary>
            /// Unit converter entry, paired with UnitConverterActive.
            /// </summary>
            public static Image UnitConverter
            {
                get
                {
                    return GetImage("Menu.UnitConverter");
                }
            }

            /// <summary>
            /// Active form of UnitConverter.
            /// </summary>
            public static Image UnitConverterActive
            {
                get
                {
                    return GetImage("Menu.UnitConverterActive");
                }
            }
        }

        /// <summary>
        /// Images for window controls. The keys use the singular Window prefix, followed by a
        /// control segment such as ucTabButton or ListOptionsItem.
        /// </summary>
        public class Windows
        {
            /// <summary>
            /// The tab button is drawn from left, middle and right pieces, and each piece has an
            /// active form.
            /// </summary>
            public static Image Tab_Left
            {
                get
                {
                    return GetImage("Window.ucTabButton.Left");
                }
            }

            /// <summary>
            /// Active left tab piece.
            /// </summary>
            public static Image Tab_LeftActive
            {
                get
                {
                    return GetImage("Window.ucTabButton.LeftActive");
                }
            }

            /// <summary>
            /// Middle tab piece, sitting between Tab_Left and Tab_Right.
            /// </summary>
            public static Image Tab_Middle
            {
                get
                {
                    return GetImage("Window.ucTabButton.Middle");
                }
            }

            /// <summary>
            /// Active middle tab piece.
            /// </summary>
            public static Image Tab_MiddleActive
            {
                get
                {
                    return GetImage("Window.ucTabButton.MiddleActive");
                }
            }

            /// <summary>
            /// Right tab piece.
            /// </summary>
            public static Image Tab_Right
            {
                get
                {
                    return GetImage("Window.ucTabButton.Right");
                }
            }

            /// <summary>
            /// Active right tab piece.
            /// </summary>
            public static Image Tab_RightActive
            {
                get
                {
                    return GetImage("Window.ucTabButton.RightActive");
                }
            }

            /// <summary>
            /// List option item pieces: left, middle and right, each with an active form.
            /// </summary>
            public static Image ListOptionsItem_Left
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Left");
                }
            }

            /// <summary>
            /// Right list option piece.
            /// </summary>
            public static Image ListOptionsItem_Right
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Right");
                }
            }

            /// <summary>
            /// Active left list option piece.
            /// </summary>
            public static Image ListOptionsItem_LeftActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.LeftActive");
                }
            }

            /// <summary>
            /// Active right list option piece.
            /// </summary>
            public static Image ListOptionsItem_RightActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.RightActive");
                }
            }

            /// <summary>
            /// Middle list option piece.
            /// </summary>
            public static Image ListOptionsItem_Middle
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Middle");
                }
            }

            /// <summary>
            /// Active middle list option piece.
            /// </summary>
            public static Image ListOptionsItem_MiddleActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.MiddleActive");
                }
            }

            /// <summary>
            /// A second list option set, keyed with a Two_ prefix. It has only left and right
            /// pieces, with no middle.
            /// </summary>
            public static Image ListOptionsItem_Two_Left
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Two_Left");
                }
            }

            /// <summary>
            /// Right piece of the Two_ set.
            /// </summary>
            public static Image ListOptionsItem_Two_Right
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Two_Right");
                }
            }

            /// <summary>
            /// Active left piece of the Two_ set.
            /// </summary>
            public static Image ListOptionsItem_Two_LeftActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Two_LeftActive");
                }
            }

            /// <summary>
            /// Active right piece of the Two_ set.
            /// </summary>
            public static Image ListOptionsItem_Two_RightActive
            {
                get
                {
                    return GetImage("Window.ListOptionsItem.Two_RightActive");
                }
            }

            /// <summary>
            /// Numeric up-down label images under Window.ucNumericUpDownLabel. Their key segments
            /// start in lower case.
            /// </summary>
            public static Image UpDownLabel_BackImage
            {
                get
                {
                    return GetImage("Window.ucNumericUpDownLabel.back");
                }
            }

            /// <summary>
            /// Active background, with the key segment activeBack.
            /// </summary>
            public static Image UpDownLabel_ActiveBackImage
            {
                get
                {
                    return GetImage("Window.ucNumericUpDownLabel.activeBack");
                }
            }

            /// <summary>
            /// Black up arrow, with the key segment blackUpArr.
            /// </summary>
            public static Image UpDownLabel_BlackUp
            {
                get
                {
                    return GetImage("Window.ucNumericUpDownLabel.blackUpArr");
                }
            }

            /// <summary>
            /// Black down arrow, with the key segment blackDownArr.
            /// </summary>
            public static Image UpDownLabel_BlackDown
            {
                get
                {
                    return GetImage("Window.ucNumericUpDownLabel.blackDownArr");
                }
            }

            /// <summary>
            /// Gray up arrow, with the key segment grayUpArr.
            /// </summary>
            public static Image UpDownLabel_GrayUp
            {
                get
                {
                    return GetImage("Window.ucNumericUpDownLabel.grayUpArr");
                }
            }

            /// <summary>
            /// Gray down arrow, with the key segment grayDownArr.
            /// </summary>
            public static Image UpDownLabel_GrayDown
            {
                get
                {
                    return GetImage("Window.ucNumericUpDownLabel.grayDownArr");
                }
            }

            /// <summary>
            /// Dash line image, with the key segment dashLine.
            /// </summary>
            public static Image UpDownLabel_DashLine
            {
                get
                {
                    return GetImage("Window.ucNumericUpDownLabel.dashLine");
                }
            }

            /// <summary>
            /// Radio button background. The property says BackImage, while the key segment is
            /// RadioButton.
            /// </summary>
            public static Image RadioButton_BackImage
            {
                get
                {
                    return GetImage("Window.ucRadioButton.RadioButton");
                }
            }

            /// <summary>
            /// Active radio button background, with the key suffix _Active.
            /// </summary>
            public static Image RadioButton_ActiveBackImage
            {
                get
                {
                    return GetImage("Window.ucRadioButton.RadioButton_Active");
                }
            }

            /// <summary>
            /// Round button image, directly under Window.
            /// </summary>
            public static Image RoundButton
            {
                get
                {
                    return GetImage("Window.RoundButton");
                }
            }

            /// <summary>
            /// Active round button, with the key suffix _Active.
            /// </summary>
            public static Image RoundButton_Active
            {
                get
                {
                    return GetImage("Window.RoundButton_Active");
                }
            }

            /// <summary>
            /// Close image, paired with Open.
            /// </summary>
            public static Image Close
            {
                get
                {
                    return GetImage("Window.Close");
                }
            }

            /// <summary>
            /// Open image, the counterpart of Close.
            /// </summary>
            public static Image Open
            {
                get
                {
                    return GetImage("Window.Open");
                }
            }
        }

        /// <summary>
        /// Message box images under the Message prefix. The property names drop the Message prefix
        /// that their key segments carry.
        /// </summary>
        public static class Message
        {
            /// <summary>
            /// Message background, with the key segment MessageBackGround.
            /// </summary>
            public static Image MessageBackground
            {
                get
                {
                    return GetImage("Message.MessageBackGround");
                }
            }

            /// <summary>
            /// Error icon for messages.
            /// </summary>
            public static Image Error
            {
                get
                {
                    return GetImage("Message.MessageError");
                }
            }

            /// <summary>
            /// Warning icon for messages.
            /// </summary>
            public static Image Warning
            {
                get
                {
                    return GetImage("Message.MessageWarning");
                }
            }

            /// <summary>
            /// Information icon for messages.
            /// </summary>
            public static Image Info
            {
                get
                {
                    return GetImage("Message.MessageInfo");
                }
            }

            /// <summary>
            /// Question icon for messages.
            /// </summary>
            public static Image Question
            {
                get
                {
                    return GetImage("Message.MessageQuestion");
                }
            }
        }

        /// <summary>
        /// Control center images. Supply, Bluetooth and Wi-Fi come in several state variants,
        /// separate from the StatusBar set.
        /// </summary>
        public class ControlCenter
        {
            /// <summary>
            /// The _On property maps to the plain 24V key; the off state has a lower-case _off
            /// suffix.
            /// </summary>
            public static Image Supply24V_On
            {
                get
                {
                    return GetImage("ControlCenter.24V");
                }
            }

            /// <summary>
            /// Off form of the 24V supply image.
            /// </summary>
            public static Image Supply24V_Off
            {
                get
                {
                    return GetImage("ControlCenter.24V_off");
                }
            }

            /// <summary>
            /// 12V supply on state, using the plain 12V key.
            /// </summary>
            public static Image Supply12V_On
            {
                get
                {
                    return GetImage("ControlCenter.12V");
                }
            }

            /// <summary>
            /// Off form of the 12V supply image.
            /// </summary>
            public static Image Supply12V_Off
            {
                get
                {
                    return GetImage("ControlCenter.12V_off");
                }
            }

            /// <summary>
            /// ATM image under ControlCenter.
            /// </summary>
            public static Image ATM
            {
                get
                {
                    return GetImage("ControlCenter.ATM");
                }
            }

            /// <summary>
            /// The Bluetooth on state maps to the plain lower-case ble key.
            /// </summary>
            public static Image Ble_On
            {
                get
                {
                    return GetImage("ControlCenter.ble");
                }
            }

            /// <summary>
            /// Connected Bluetooth state, with the key segment ble_Connected.
            /// </summary>
            public static Image Ble_Connected
            {
                get
                {
                    return GetImage("ControlCenter.ble_Connected");
                }
            }

            /// <summary>
            /// Bluetooth off state.
            /// </summary>
            public static Image Ble_Off
            {
                get
                {
                    return GetImage("ControlCenter.ble_off");
                }
            }

            /// <summary>
            /// Date image under ControlCenter.
            /// </summary>
            public static Image Date
            {
                get
                {
                    return GetImage("ControlCenter.Date");
                }
            }

            /// <summary>
            /// Diagnose image, paired with DiagnoseNew.
            /// </summary>
            public static Image Diagnose
            {
                get
                {
                    return GetImage("ControlCenter.Diagnose");
                }
            }

            /// <summary>
            /// Diagnose variant under its own key, DiagnoseNew.
            /// </summary>
            public static Image DiagnoseNew
            {
                get
                {
                    return GetImage("ControlCenter.DiagnoseNew");
                }
            }

            /// <summary>
            /// Lock image, paired with Unlock.
            /// </summary>
            public static Image Lock
            {
                get
                {
                    return GetImage("ControlCenter.Lock");
                }
            }

            /// <summary>
            /// Unlock image, the counterpart of Lock.
            /// </summary>
            public static Image Unlock
            {
                get
                {
                    return GetImage("ControlCenter.Unlock");
                }
            }

            /// <summary>
            /// Snapshot image, paired with SnapshotActive.
            /// </summary>
            public static Image Snapshot
            {
                get
                {
                    return GetImage("ControlCenter.Snapshot");
                }
            }

            /// <summary>
            /// Active snapshot. Its key uses Snapshot_Active with an underscore.
            /// </summary>
            public static Image SnapshotActive
            {
                get
                {
                    return GetImage("ControlCenter.Snapshot_Active");
                }
            }

            /// <summary>
            /// Temperature image under ControlCenter.
            /// </summary>
            public static Image Temperature
            {
                get
                {
                    return GetImage("ControlCenter.Temperature");
                }
            }

            /// <summary>
            /// The Wi-Fi keys here are lower case and cover five states, from on to not connected.
            /// </summary>
            public static Image Wifi_On
            {
                get
                {
                    return GetImage("ControlCenter.wifi_on");
                }
            }

            /// <summary>
            /// Wi-Fi off state.
            /// </summary>
            public static Image Wifi_Off
            {
                get
                {
                    return GetImage("ControlCenter.wifi_off");
                }
            }

            /// <summary>
            /// Wi-Fi normal signal state.
            /// </summary>
            public static Image Wifi_Normal
            {
                get
                {
                    return GetImage("ControlCenter.wifi_normal");
                }
            }

            /// <summary>
            /// Wi-Fi good signal state.
            /// </summary>
            public static Image Wifi_Good
            {
                get
                {
                    return GetImage("ControlCenter.wifi_good");
                }
            }

            /// <summary>
            /// Wi-Fi not-connected state. The property spells it Notconnect.
            /// </summary>
            public static Image Wifi_Notconnect
            {
                get
                {
                    return GetImage("ControlCenter.wifi_notconnect");
                }
            }
        }

        /// <summary>
        /// Shared general-purpose images under the General prefix. Two pairs of properties here
        /// resolve to one key each.
        /// </summary>
        public class General
        {
            /// <summary>
            /// Next-step image. NextPoint reads this same key, so both return the same theme entry.
            /// </summary>
            public static Image AutoStep_NextStep
            {
                get
                {
                    return GetImage("General.AutoStep_NextStep");
                }
            }

            /// <summary>
            /// Previous-step image. PrevPoint reads this same key.
            /// </summary>
            public static Image AutoStep_PrevStep
            {
                get
                {
                    return GetImage("General.AutoStep_PrevStep");
                }
            }

            /// <summary>
            /// Automatic test image.
            /// </summary>
            public static Image AutoTest
            {
                get
                {
                    return GetImage("General.AutoTest");
                }
            }

            /// <summary>
            /// Back navigation image.
            /// </summary>
            public static Image Back
            {
                get
                {
                    return GetImage("General.Back");
                }
            }

            /// <summary>
            /// Cancel image, paired with CancelActive.
            /// </summary>
            public static Image Cancel
            {
                get
                {
                    return GetImage("General.Cancel");
                }
            }

            /// <summary>
            /// Active form of Cancel.
            /// </summary>
            public static Image CancelActive
            {
                get
                {
                    return GetImage("General.CancelActive");
                }
            }

            /// <summary>
            /// Countdown image.
            /// </summary>
            public static Image CountDown
            {
                get
                {
                    return GetImage("General.CountDown");
                }
            }

            /// <summary>
            /// Active OK image. The plain form is the Ok property further down.
            /// </summary>
            public static Image OkActive
            {
                get
                {
                    return GetImage("General.OkActive");
                }
            }

            /// <summary>
            /// Cancel-zero image. Setup.Services.CancelZero is a separate key.
            /// </summary>
            public static Image CancelZero
            {
                get
                {
                    return GetImage("General.CancelZero");
                }
            }

            /// <summary>
            /// Custom unit image.
            /// </summary>
            public static Image CustomUnit
            {
                get
                {
                    return GetImage("General.CustomUnit");
                }
            }

            /// <summary>
            /// Cycle times image.
            /// </summary>
            public static Image CycleTimes
            {
                get
                {
                    return GetImage("General.CycleTimes");
                }
            }

            /// <summary>
            /// Detail arrow, paired with DetailArrowActive.
            /// </summary>
            public static Image DetailArrow
            {
                get
                {
                    return GetImage("General.DetailArrow");
                }
            }

            /// <summary>
            /// Active detail arrow, with the key suffix _Active.
            /// </summary>
            public static Image DetailArrowActive
            {
                get
                {
                    return GetImage("General.DetailArrow_Active");
                }
            }

            /// <summary>
            /// Drop-down image.
            /// </summary>
            public static Image DropDown
            {
                get
                {
                    return GetImage("General.DropDown");
                }
            }

            /// <summary>
            /// Diagnosis image. ControlCenter.Diagnose is a separate key.
            /// </summary>
            public static Image Diagnosis
            {
                get
                {
                    return GetImage("General.Diagnosis");
                }
            }

            /// <summary>
            /// Down arrow. Down below reads a different key.
            /// </summary>
            public static Image DownArrow
            {
                get
                {
                    return GetImage("General.DownArrow");
                }
            }

            /// <summary>
            /// Down image, paired with Up.
            /// </summary>
            public static Image Down
            {
                get
                {
                    return GetImage("General.Down");
                }
            }

            /// <summary>
            /// Up image, paired with Down. UpArrow is separate.
            /// </summary>
            public static Image Up
            {
                get
                {
                    return GetImage("General.Up");
                }
            }

            /// <summary>
            /// Edit image. EditSmall is a separate, smaller key.
            /// </summary>
            public static Image Edit
            {
                get
                {
                    return GetImage("General.Edit");
                }
            }

            /// <summary>
            /// Small edit image, paired with EditSmallActived.
            /// </summary>
            public static Image EditSmall
            {
                get
                {
                    return GetImage("General.EditSmall");
                }
            }

            /// <summary>
            /// Active small edit image, with the key suffix _Actived.
            /// </summary>
            public static Image EditSmallActived
            {
                get
                {
                    return GetImage("General.EditSmall_Actived");
                }
            }

            /// <summary>
            /// Export image. Control.Menu.Export is a separate key.
            /// </summary>
            public static Image Export
            {
                get
                {
                    return GetImage("General.Export");
                }
            }

            /// <summary>
            /// Folder image.
            /// </summary>
            public static Image Folder
            {
                get
                {
                    return GetImage("General.Folder");
                }
            }

            /// <summary>
            /// Add-folder image.
            /// </summary>
            public static Image FolderAdd
            {
                get
                {
                    return GetImage("General.FolderAdd");
                }
            }

            /// <summary>
            /// Small folder image.
            /// </summary>
            public static Image FolderSmall
            {
                get
                {
                    return GetImage("General.FolderSmall");
                }
            }

            /// <summary>
            /// Forward image.
            /// </summary>
            public static Image Forward
            {
                get
                {
                    return GetImage("General.Forward");
                }
            }

            /// <summary>
            /// Graphic view image, one of the view images along with TableView and ResultView.
            /// </summary>
            public static Image GraphicView
            {
                get
                {
                    return GetImage("General.GraphicView");
                }
            }

            /// <summary>
            /// Home image. Its key segment is lower-case home.
            /// </summary>
            public static Image Home
            {
                get
                {
                    return GetImage("General.home");
                }
            }

            /// <summary>
            /// Interval image.
            /// </summary>
            public static Image Interval
            {
                get
                {
                    return GetImage("General.Interval");
                }
            }

            /// <summary>
            /// Add-item image.
            /// </summary>
            public static Image ItemAdd
            {
                get
                {
                    return GetImage("General.ItemAdd");
                }
            }

            /// <summary>
            /// Checked-item image.
            /// </summary>
            public static Image ItemChecked
            {
                get
                {
                    return GetImage("General.ItemChecked");
                }
            }

            /// <summary>
            /// Manual test image.
            /// </summary>
            public static Image ManualTest
            {
                get
                {
                    return GetImage("General.ManualTest");
                }
            }

            /// <summary>
            /// More image.
            /// </summary>
            public static Image More
            {
                get
                {
                    return GetImage("General.More");
                }
            }

            /// <summary>
            /// More settings image.
            /// </summary>
            public static Image MoreSettings
            {
                get
                {
                    return GetImage("General.MoreSettings");
                }
            }

            /// <summary>
            /// New task image. Control.Menu.NewTask is a separate key.
            /// </summary>
            public static Image NewTask
            {
                get
                {
                    return GetImage("General.NewTask");
                }
            }

            /// <summary>
            /// Next page image, paired with PrevPage.
            /// </summary>
            public static Image NextPage
            {
                get
                {
                    return GetImage("General.NextPage");
                }
            }

            /// <summary>
            /// Numeric pad view image.
            /// </summary>
            public static Image NumericPadView
            {
                get
                {
                    return GetImage("General.NumericPadView");
                }
            }

            /// <summary>
            /// Reads the AutoStep_NextStep key, so it returns the same theme entry as
            /// AutoStep_NextStep.
            /// </summary>
            public static Image NextPoint
            {
                get
                {
                    return GetImage("General.AutoStep_NextStep");
                }
            }

            /// <summary>
            /// Plain OK image, paired with OkActive.
            /// </summary>
            public static Image Ok
            {
                get
                {
                    return GetImage("General.Ok");
                }
            }

            /// <summary>
            /// Pause image. Main_Pause is a separate key.
            /// </summary>
            public static Image Pause
            {
                get
                {
                    return GetImage("General.Pause");
                }
            }

            /// <summary>
            /// Previous page image, paired with NextPage.
            /// </summary>
            public static Image PrevPage
            {
                get
                {
                    return GetImage("General.PrevPage");
                }
            }

            /// <summary>
            /// Progress bar down image, paired with ProgressBarUp.
            /// </summary>
            public static Image ProgressBarDown
            {
                get
                {
                    return GetImage("General.ProgressBarDown");
                }
            }

            /// <summary>
            /// Progress bar up image.
            /// </summary>
            public static Image ProgressBarUp
            {
                get
                {
                    return GetImage("General.ProgressBarUp");
                }
            }

            /// <summary>
            /// Reads the AutoStep_PrevStep key, so it returns the same theme entry as
            /// AutoStep_PrevStep.
            /// </summary>
            public static Image PrevPoint
            {
                get
                {
                    return GetImage("General.AutoStep_PrevStep");
                }
            }

            /// <summary>
            /// PSV test image.
            /// </summary>
            public static Image PSVTest
            {
                get
                {
                    return GetImage("General.PSVTest");
                }
            }

            /// <summary>
            /// Left image. LeftArrow is a separate key.
            /// </summary>
            public static Image Left
            {
                get
                {
                    return GetImage("General.Left");
                }
            }

            /// <summary>
            /// Right image. RightArrow is a separate key.
            /// </summary>
            public static Image Right
            {
                get
                {
                    return GetImage("General.Right");
                }
            }

            /// <summary>
            /// Main next-step image. Its key, MainAutoStep_NextStep, is distinct from
            /// AutoStep_NextStep.
            /// </summary>
            public static Image Main_NextStep
            {
                get
                {
                    return GetImage("General.MainAutoStep_NextStep");
                }
            }

            /// <summary>
            /// Main previous-step image, distinct from AutoStep_PrevStep.
            /// </summary>
            public static Image Main_PrevStep
            {
                get
                {
                    return GetImage("General.MainAutoStep_PrevStep");
                }
            }

            /// <summary>
            /// Main pause image, with the key segment MainPause.
            /// </summary>
            public static Image Main_Pause
            {
                get
                {
                    return GetImage("General.MainPause");
                }
            }

            /// <summary>
            /// Main start image, with the key segment MainStart. Start is separate.
            /// </summary>
            public static Image Main_Start
            {
                get
                {
                    return GetImage("General.MainStart");
                }
            }

            /// <summary>
            /// Quick test image.
            /// </summary>
            public static Image QuickTest
            {
                get
                {
                    return GetImage("General.QuickTest");
                }
            }

            /// <summary>
            /// Refresh image.
            /// </summary>
            public static Image Refresh
            {
                get
                {
                    return GetImage("General.Refresh");
                }
            }

            /// <summary>
            /// Reset image. Control.Menu.Reset is separate.
            /// </summary>
            public static Image Reset
            {
                get
                {
                    return GetImage("General.Reset");
                }
            }

            /// <summary>
            /// Restart image. Control.Menu.Restart is separate.
            /// </summary>
            public static Image Restart
            {
                get
                {
                    return GetImage("General.Restart");
                }
            }

            /// <summary>
            /// Restore image. Setup.Services.Restore is separate.
            /// </summary>
            public static Image Restore
            {
                get
                {
                    return GetImage("General.Restore");
                }
            }

            /// <summary>
            /// Result view image.
            /// </summary>
            public static Image ResultView
            {
                get
                {
                    return GetImage("General.ResultView");
                }
            }

            /// <summary>
            /// Right arrow image.
            /// </summary>
            public static Image RightArrow
            {
                get
                {
                    return GetImage("General.RightArrow");
                }
            }

            /// <summary>
            /// Save image. Control.Menu.Save is separate.
            /// </summary>
            public static Image Save
            {
                get
                {
                    return GetImage("General.Save");
                }
            }

            /// <summary>
            /// Search image, with SearchStart and SearchStop as separate keys.
            /// </summary>
            public static Image Search
            {
                get
                {
                    return GetImage("General.Search");
                }
            }

            /// <summary>
            /// Search start image.
            /// </summary>
            public static Image SearchStart
            {
                get
                {
                    return GetImage("General.SearchStart");
                }
            }

            /// <summary>
            /// Search stop image.
            /// </summary>
            public static Image SearchStop
            {
                get
                {
                    return GetImage("General.SearchStop");
                }
            }

            /// <summary>
            /// Send image.
            /// </summary>
            public static Image Send
            {
                get
                {
                    return GetImage("General.Send");
                }
            }

            /// <summary>
            /// Setpoint limit image. SetpointLimited is a separate key.
            /// </summary>
            public static Image SetpointLimit
            {
                get
                {
                    return GetImage("General.SetpointLimit");
                }
            }

            /// <summary>
            /// Setpoint limited image.
            /// </summary>
            public static Image SetpointLimited
            {
                get
                {
                    return GetImage("General.SetpointLimited");
                }
            }

            /// <summary>
            /// Setting image.
            /// </summary>
            public static Image Setting
            {
                get
                {
                    return GetImage("General.Setting");
                }
            }

            /// <summary>
            /// Skip point image.
            /// </summary>
            public static Image SkipPoint
            {
                get
                {
                    return GetImage("General.SkipPoint");
                }
            }

            /// <summary>
            /// Snapshot image under General.
            /// </summary>
            public static Image Snapshot
            {
                get
                {
                    return GetImage("General.Snapshot");
                }
            }

            /// <summary>
            /// Spin up image, paired with SpinDown.
            /// </summary>
            public static Image SpinUp
            {
                get
                {
                    return GetImage("General.SpinUp");
                }
            }

            /// <summary>
            /// Spin down image.
            /// </summary>
            public static Image SpinDown
            {
                get
                {
                    return GetImage("General.SpinDown");
                }
            }

            /// <summary>
            /// Standard image.
            /// </summary>
            public static Image Standard
            {
                get
                {
                    return GetImage("General.Standard");
                }
            }

            /// <summary>
            /// Star image.
            /// </summary>
            public static Image Star
            {
                get
                {
                    return GetImage("General.Star");
                }
            }

            /// <summary>
            /// Start image, paired with Stop.
            /// </summary>
            public static Image Start
            {
                get
                {
                    return GetImage("General.Start");
                }
            }

            /// <summary>
            /// Stop image. Control.Menu.Stop is separate.
            /// </summary>
            public static Image Stop
            {
                get
                {
                    return GetImage("General.Stop");
                }
            }

            /// <summary>
            /// Stroke images. The property names add an underscore that the key segments lack.
            /// </summary>
            public static Image Stroke_Up
            {
                get
                {
                    return GetImage("General.StrokeUp");
                }
            }

            /// <summary>
            /// Up-down stroke image.
            /// </summary>
            public static Image Stroke_UpDown
            {
                get
                {
                    return GetImage("General.StrokeUpDown");
                }
            }

            /// <summary>
            /// Second up-down stroke image, under its own key with a trailing 1.
            /// </summary>
            public static Image Stroke_UpDown1
            {
                get
                {
                    return GetImage("General.StrokeUpDown1");
                }
            }

            /// <summary>
            /// Shutdown image. Its active and cancel variants follow.
            /// </summary>
            public static Image Shutdown
            {
                get
                {
                    return GetImage("General.Shutdown");
                }
            }

            /// <summary>
            /// Active shutdown image.
            /// </summary>
            public static Image ShutdownActive
            {
                get
                {
                    return GetImage("General.ShutdownActive");
                }
            }

            /// <summary>
            /// Shutdown cancel image.
            /// </summary>
            public static Image ShutdownCancel
            {
                get
                {
                    return GetImage("General.ShutdownCancel");
                }
            }

            /// <summary>
            /// Active shutdown cancel image.
            /// </summary>
            public static Image ShutdownCancelActive
            {
                get
                {
                    return GetImage("General.ShutdownCancelActive");
                }
            }

            /// <summary>
            /// Table view image.
            /// </summary>
            public static Image TableView
            {
                get
                {
                    return GetImage("General.TableView");
                }
            }

            /// <summary>
            /// Temperature field image.
            /// </summary>
            public static Image TemperatureField
            {
                get
                {
                    return GetImage("General.TemperatureField");
                }
            }

            /// <summary>
            /// Test start image.
            /// </summary>
            public static Image TestStart
            {
                get
                {
                    return GetImage("General.TestStart");
                }
            }

            /// <summary>
            /// Up arrow image.
            /// </summary>
            public static Image UpArrow
            {
                get
                {
                    return GetImage("General.UpArrow");
                }
            }

            /// <summary>
            /// Zero image, paired with ZeroActive.
            /// </summary>
            public static Image Zero
            {
                get
                {
                    return GetImage("General.Zero");
                }
            }

            /// <summary>
            /// Active zero image.
            /// </summary>
            public static Image ZeroActive
            {
                get
                {
                    return GetImage("General.ZeroActive");
                }
            }

            /// <summary>
            /// Manual step size image.
            /// </summary>
            public static Image ManuStepSize
            {
                get
                {
                    return GetImage("General.ManuStepSize");
                }
            }

            /// <summary>
            /// Small manual step size image.
            /// </summary>
            public static Image ManuStepSizeSmall
            {
                get
                {
                    return GetImage("General.ManuStepSizeSmall");
                }
            }

            /// <summary>
            /// Leak test image. Menu.LeakTest is separate.
            /// </summary>
            public static Image LeakTest
            {
                get
                {
                    return GetImage("General.LeakTest");
                }
            }

            /// <summary>
            /// Logger image.
            /// </summary>
            public static Image Logger
            {
                get
                {
                    return GetImage("General.Logger");
                }
            }

            /// <summary>
            /// Left arrow image.
            /// </summary>
            public static Image LeftArrow
            {
                get
                {
                    return GetImage("General.LeftArrow");
                }
            }

            /// <summary>
            /// Unit button. The big variant follows with its own pair.
            /// </summary>
            public static Image UnitBtn
            {
                get
                {
                    return GetImage("General.UnitBtn");
                }
            }

            /// <summary>
            /// Active unit button, with the key suffix _Active.
            /// </summary>
            public static Image UnitBtn_Active
            {
                get
                {
                    return GetImage("General.UnitBtn_Active");
                }
            }

            /// <summary>
            /// Big unit button.
            /// </summary>
            public static Image UnitBtnBig
            {
                get
                {
                    return GetImage("General.UnitBtnBig");
                }
            }

            /// <summary>
            /// Active big unit button.
            /// </summary>
            public static Image UnitBtnBig_Active
            {
                get
                {
                    return GetImage("General.UnitBtnBig_Active");
                }
            }

            /// <summary>
            /// Unit converter left image. Each side has an Active form.
            /// </summary>
            public static Image UnitConverterLeft
            {
                get
                {
                    return GetImage("General.UnitConverterLeft");
                }
            }

            /// <summary>
            /// Active unit converter left image.
            /// </summary>
            public static Image UnitConverterLeftActive
            {
                get
                {
                    return GetImage("General.UnitConverterLeftActive");
                }
            }

            /// <summary>
            /// Unit converter right image.
            /// </summary>
            public static Image UnitConverterRight
            {
                get
                {
                    return GetImage("General.UnitConverterRight");
                }
            }

            /// <summary>
            /// Active unit converter right image.
            /// </summary>
            public static Image UnitConverterRightActive
            {
                get
                {
                    return GetImage("General.UnitConverterRightActive");
                }
            }

            /// <summary>
            /// Left button background, with active and disabled forms.
            /// </summary>
            public static Image LeftButtonBackGround
            {
                get
                {
                    return GetImage("General.LeftButtonBackGround");
                }
            }

            /// <summary>
            /// Active left button background.
            /// </summary>
            public static Image LeftButtonBackGroundActive
            {
                get
                {
                    return GetImage("General.LeftButtonBackGroundActive");
                }
            }

            /// <summary>
            /// Disabled left button background. The right side has no disabled form in this class.
            /// </summary>
            public static Image LeftButtonBackGroundDisable
            {
                get
                {
                    return GetImage("General.LeftButtonBackGroundDisable");
                }
            }

            /// <summary>
            /// Right button background.
            /// </summary>
            public static Image RightButtonBackGround
            {
                get
                {
                    return GetImage("General.RightButtonBackGround");
                }
            }

            /// <summary>
            /// Active right button background.
            /// </summary>
            public static Image RightButtonBackGroundActive
            {
                get
                {
                    return GetImage("General.RightButtonBackGroundActive");
                }
            }

            /// <summary>
            /// Top background image.
            /// </summary>
            public static Image TopBackground
            {
                get
                {
                    return GetImage("General.TopBackground");
                }
            }

            /// <summary>
            /// Big button background, paired with its active form.
            /// </summary>
            public static Image BigButtonBackGround
            {
                get
                {
                    return GetImage("General.BigButtonBackGround");
                }
            }

            /// <summary>
            /// Active big button background.
            /// </summary>
            public static Image BigButtonBackGroundActive
            {
                get
                {
                    return GetImage("General.BigButtonBackGroundActive");
                }
            }

            /// <summary>
            /// Task result image.
            /// </summary>
            public static Image TaskResult
            {
                get
                {
                    return GetImage("General.TaskResult");
                }
            }
        }


        /// <summary>
        /// Battery and adapter images under the Battery prefix, with horizontal, vertical and _1
        /// variants.
        /// </summary>
        public class Battery
        {
            /// <summary>
            /// Abnormal battery image.
            /// </summary>
            public static Image Abnormal
            {
                get
                {
                    return GetImage("Battery.Abnormal");
                }
            }

            /// <summary>
            /// Adapter image. Offline, USB and fast variants follow.
            /// </summary>
            public static Image Adapter
            {
                get
                {
                    return GetImage("Battery.Adapter");
                }
            }

            /// <summary>
            /// Adapter offline image.
            /// </summary>
            public static Image Adapter_Offline
            {
                get
                {
                    return GetImage("Battery.Adapter_Offline");
                }
            }

            /// <summary>
            /// USB adapter image. A vertical form follows.
            /// </summary>
            public static Image Adapter_USB
            {
                get
                {
                    return GetImage("Battery.Adapter_USB");
                }
            }

            /// <summary>
            /// Vertical USB adapter image.
            /// </summary>
            public static Image Adapter_USB_Vertical
            {
                get
                {
                    return GetImage("Battery.Adapter_USB_Vertical");
                }
            }

            /// <summary>
            /// Fast adapter image. A vertical form follows.
            /// </summary>
            public static Image Adapter_Fast
            {
                get
                {
                    return GetImage("Battery.Adapter_Fast");
                }
            }

            /// <summary>
            /// Vertical fast adapter image.
            /// </summary>
            public static Image Adapter_Fast_Vertical
            {
                get
                {
                    return GetImage("Battery.Adapter_Fast_Vertical");
                }
            }

            #region Stamp 1
            /// <summary>
            /// This region holds _1 variants of the adapter and background images, alongside the
            /// plain ones.
            /// </summary>
            public static Image Adapter_1
            {
                get
                {
                    return GetImage("Battery.Adapter_1");
                }
            }

            /// <summary>
            /// Offline adapter, _1 variant.
            /// </summary>
            public static Image Adapter_Offline_1
            {
                get
                {
                    return GetImage("Battery.Adapter_Offline_1");
                }
            }

            /// <summary>
            /// Fast adapter, _1 variant.
            /// </summary>
            public static Image Adapter_Fast_1
            {
                get
                {
                    return GetImage("Battery.Adapter_Fast_1");
                }
            }

            /// <summary>
            /// USB adapter, _1 variant.
            /// </summary>
            public static Image Adapter_USB_1
            {
                get
                {
                    return GetImage("Battery.Adapter_USB_1");
                }
            }

            /// <summary>
            /// These properties say Background while their keys say Battery_. The horizontal set
            /// comes in plain, green and red.
            /// </summary>
            public static Image Background_Horizontal
            {
                get
                {
                    return GetImage("Battery.Battery_Horizontal");
                }
            }

            /// <summary>
            /// Green horizontal battery background.
            /// </summary>
            public static Image Background_Green_Horizontal
            {
                get
                {
                    return GetImage("Battery.Battery_Green_Horizontal");
                }
            }

            /// <summary>
            /// Red horizontal battery background.
            /// </summary>
            public static Image Background_Red_Horizontal
            {
                get
                {
                    return GetImage("Battery.Battery_Red_Horizontal");
                }
            }

            /// <summary>
            /// Plain horizontal background, _1 variant.
            /// </summary>
            public static Image Background_Horizontal_1
            {
                get
                {
                    return GetImage("Battery.Battery_Horizontal_1");
                }
            }

            /// <summary>
            /// Green horizontal background, _1 variant.
            /// </summary>
            public static Image Background_Green_Horizontal_1
            {
                get
                {
                    return GetImage("Battery.Battery_Green_Horizontal_1");
                }
            }

            /// <summary>
            /// Red horizontal background, _1 variant.
            /// </summary>
            public static Image Background_Red_Horizontal_1
            {
                get
                {
                    return GetImage("Battery.Battery_Red_Horizontal_1");
                }
            }

            /// <summary>
            /// Horizontal lighting image, paired with Lighting_Vertical.
            /// </summary>
            public static Image Lighting_Horizontal
            {
                get
                {
                    return GetImage("Battery.Battery_Lighting_Horizontal");
                }
            }

            /// <summary>
            /// Vertical lighting image.
            /// </summary>
            public static Image Lighting_Vertical
            {
                get
                {
                    return GetImage("Battery.Battery_Lighting_Vertical");
                }
            }

            /// <summary>
            /// The vertical background set comes in plain, green and red, with no _1 variant.
            /// </summary>
            public static Image Background_Vertical
            {
                get
                {
                    return GetImage("Battery.Battery_Vertical");
                }
            }

            /// <summary>
            /// Green vertical battery background.
            /// </summary>
            public static Image Background_Green_Vertical
            {
                get
                {
                    return GetImage("Battery.Battery_Green_Vertical");
                }
            }

            /// <summary>
            /// Red vertical battery background.
            /// </summary>
            public static Image Background_Red_Vertical
            {
                get
                {
                    return GetImage("Battery.Battery_Red_Vertical");
                }
            }

            #endregion

            /// <summary>
            /// Big lighting image, paired with SmallLighting.
            /// </summary>
            public static Image BigLighting
            {
                get
                {
                    return GetImage("Battery.BigLighting");
                }
            }

            /// <summary>
            /// Charging abnormal image.
            /// </summary>
            public static Image ChargingAbnormal
            {
                get
                {
                    return GetImage("Battery.ChargingAbnormal");
                }
            }

            /// <summary>
            /// Charging background image.
            /// </summary>
            public static Image ChargingBackground
            {
                get
                {
                    return GetImage("Battery.ChargingBackground");
                }
            }

            /// <summary>
            /// Small lighting image.
            /// </summary>
            public static Image SmallLighting
            {
                get
                {
                    return GetImage("Battery.SmallLighting");
                }
            }


        }

        /// <summary>
        /// Status bar images. This is a separate key set from ControlCenter, and its _Off suffixes
        /// are capitalised.
        /// </summary>
        public static class StatusBar
        {
            /// <summary>
            /// 24V supply image. Unlike ControlCenter, this property has no _On suffix.
            /// </summary>
            public static Image Supply24V
            {
                get
                {
                    return GetImage("StatusBar.24V");
                }
            }

            /// <summary>
            /// 24V supply off image.
            /// </summary>
            public static Image Supply24V_Off
            {
                get
                {
                    return GetImage("StatusBar.24V_Off");
                }
            }

            /// <summary>
            /// 12V supply image.
            /// </summary>
            public static Image Supply12V
            {
                get
                {
                    return GetImage("StatusBar.12V");
                }
            }

            /// <summary>
            /// 12V supply off image.
            /// </summary>
            public static Image Supply12V_Off
            {
                get
                {
                    return GetImage("StatusBar.12V_Off");
                }
            }

            /// <summary>
            /// Bluetooth connected image.
            /// </summary>
            public static Image Ble_Connected
            {
                get
                {
                    return GetImage("StatusBar.Ble_Connected");
                }
            }

            /// <summary>
            /// Bluetooth on image.
            /// </summary>
            public static Image Ble_On
            {
                get
                {
                    return GetImage("StatusBar.Ble_On");
                }
            }

            /// <summary>
            /// Bluetooth off image.
            /// </summary>
            public static Image Ble_Off
            {
                get
                {
                    return GetImage("StatusBar.Ble_Off");
                }
            }

            /// <summary>
            /// The property is Locked and the key is StatusBar.Lock. There is no unlock image in
            /// this class.
            /// </summary>
            public static Image Locked
            {
                get
                {
                    return GetImage("StatusBar.Lock");
                }
            }

            /// <summary>
            /// USB image, with the key segment USB.
            /// </summary>
            public static Image Usb
            {
                get
                {
                    return GetImage("StatusBar.USB");
                }
            }

            /// <summary>
            /// USB offline image.
            /// </summary>
            public static Image Usb_Offline
            {
                get
                {
                    return GetImage("StatusBar.USB_Offline");
                }
            }

            /// <summary>
            /// Wi-Fi levels: good, normal and very good, plus off.
            /// </summary>
            public static Image Wifi_Good
            {
                get
                {
                    return GetImage("StatusBar.Wifi_Good");
                }
            }

            /// <summary>
            /// Wi-Fi normal image.
            /// </summary>
            public static Image Wifi_Normal
            {
                get
                {
                    return GetImage("StatusBar.Wifi_Normal");
                }
            }

            /// <summary>
            /// Wi-Fi off image.
            /// </summary>
            public static Image Wifi_Off
            {
                get
                {
                    return GetImage("StatusBar.Wifi_Off");
                }
            }

            /// <summary>
            /// Wi-Fi very good image.
            /// </summary>
            public static Image Wifi_VeryGood
            {
                get
                {
                    return GetImage("StatusBar.Wifi_VeryGood");
                }
            }

            /// <summary>
            /// Cloud images in three levels, each with a CloudActive counterpart.
            /// </summary>
            public static Image Cloud_Good
            {
                get 
                {
                    return GetImage("StatusBar.Cloud_Good");
                }
            }

            /// <summary>
            /// Cloud normal image.
            /// </summary>
            public static Image Cloud_Normal
            {
                get
                {
                    return GetImage("StatusBar.Cloud_Normal");
                }
            }

            /// <summary>
            /// Cloud very good image.
            /// </summary>
            public static Image Cloud_VeryGood
            {
                get
                {
                    return GetImage("StatusBar.Cloud_VeryGood");
                }
            }

            /// <summary>
            /// Active cloud good image.
            /// </summary>
            public static Image CloudActive_Good
            {
                get
                {
                    return GetImage("StatusBar.CloudActive_Good");
                }
            } 

            /// <summary>
            /// Active cloud normal image.
            /// </summary>
            public static Image CloudActive_Normal
            {
                get
                {
                    return GetImage("StatusBar.CloudActive_Normal");
                }
            }

            /// <summary>
            /// Active cloud very good image.
            /// </summary>
            public static Image CloudActive_VeryGood
            {
                get
                {
                    return GetImage("StatusBar.CloudActive_VeryGood");
                }
            } 
        }

        /// <summary>
        /// Instrument images in plain, small and big sizes. The size variants use _Small and _Big
        /// key suffixes, while the properties use no underscore.
        /// </summary>
        public static class Instruments
        {
            #region Dial Instrument
            /// <summary>
            /// Dial gauge at the plain size.
            /// </summary>
            public static Image DialGauge
            {
                get
                {
                    return GetImage("Instruments.DialGauge");
                }
            }

            /// <summary>
            /// Dial gauge, small size.
            /// </summary>
            public static Image DialGaugeSmall
            {
                get
                {
                    return GetImage("Instruments.DialGauge_Small");
                }
            }

            /// <summary>
            /// Dial gauge, big size.
            /// </summary>
            public static Image DialGaugeBig
            {
                get
                {
                    return GetImage("Instruments.DialGauge_Big");
                }
            }
            #endregion

            #region Digitial Instrument
            /// <summary>
            /// Digital gauge at the plain size.
            /// </summary>
            public static Image DigitalGauge
            {
                get
                {
                    return GetImage("Instruments.DigitalGauge");
                }
            }

            /// <summary>
            /// Digital gauge, small size.
            /// </summary>
            public static Image DigitalGaugeSmall
            {
                get
                {
                    return GetImage("Instruments.DigitalGauge_Small");
                }
            }

            /// <summary>
            /// Digital gauge, big size.
            /// </summary>
            public static Image DigitalGaugeBig
            {
                get
                {
                    return GetImage("Instruments.DigitalGauge_Big");
                }
            }
            #endregion

            #region Pressure Instrument
            /// <summary>
            /// Pressure switch at the plain size.
            /// </summary>
            public static Image PressureSwitch
            {
                get
                {
                    return GetImage("Instruments.PressureSwitch");
                }
            }

            /// <summary>
            /// Pressure switch, small size.
            /// </summary>
            public static Image PressureSwitchSmall
            {
                get
                {
                    return GetImage("Instruments.PressureSwitch_Small");
                }
            }

            /// <summary>
            /// Pressure switch, big size.
            /// </summary>
            public static Image PressureSwitchBig
            {
                get
                {
                    return GetImage("Instruments.PressureSwitch_Big");
                }
            }
            #endregion

            #region Transmitter Instrument
            /// <summary>
            /// Transmitter at the plain size.
            /// </summary>
            public static Image Transmitter
            {
                get
                {
                    return GetImage("Instruments.Transmitter");
                }
            }

            /// <summary>
            /// Transmitter, small size.
            /// </summary>
            public static Image TransmitterSmall
            {
                get
                {
                    return GetImage("Instruments.Transmitter_Small");
                }
            }

            /// <summary>
            /// Transmitter, big size.
            /// </summary>
            public static Image TransmitterBig
            {
                get
                {
                    return GetImage("Instruments.Transmitter_Big");
                }
            }
            #endregion
        }

        /// <summary>
        /// General control images, plus four frame arrays and a nested Menu class. Each array
        /// property builds a new array on every read.
        /// </summary>
        public class Control
        {
            /// <summary>
            /// Charging frames 026 through 089 from Animation.Charge1, 64 images in all. The array
            /// keeps the listed order, so index 0 holds frame 026 and index 63 holds frame 089.
            /// </summary>
            public static Image[] ChargingImages_1
            {
                get
                {
                    // A new array is built on each read, calling GetImage 64 times, so rereading
                    // the property repeats every lookup.
                    Image[] returnvalue = { 
                        GetImage("Animation.Charge1.026"),
                        GetImage("Animation.Charge1.027"),
                        GetImage("Animation.Charge1.028"),
                        GetImage("Animation.Charge1.029"),
                        GetImage("Animation.Charge1.030"),
                        GetImage("Animation.Charge1.031"),
                        GetImage("Animation.Charge1.032"),
                        GetImage("Animation.Charge1.033"),
                        GetImage("Animation.Charge1.034"),
                        GetImage("Animation.Charge1.035"),
                        GetImage("Animation.Charge1.036"),
                        GetImage("Animation.Charge1.037"),
                        GetImage("Animation.Charge1.038"),
                        GetImage("Animation.Charge1.039"),
                        GetImage("Animation.Charge1.040"),
                        GetImage("Animation.Charge1.041"),
                        GetImage("Animation.Charge1.042"),
                        GetImage("Animation.Charge1.043"),
                        GetImage("Animation.Charge1.044"),
                        GetImage("Animation.Charge1.045"),
                        GetImage("Animation.Charge1.046"),
                        GetImage("Animation.Charge1.047"),
                        GetImage("Animation.Charge1.048"),
                        GetImage("Animation.Charge1.049"),
                        GetImage("Animation.Charge1.050"),
                        GetImage("Animation.Charge1.051"),
                        GetImage("Animation.Charge1.052"),
                        GetImage("Animation.Charge1.053"),
                        GetImage("Animation.Charge1.054"),
                        GetImage("Animation.Charge1.055"),
                        GetImage("Animation.Charge1.056"),
                        GetImage("Animation.Charge1.057"),
                        GetImage("Animation.Charge1.058"),
                        GetImage("Animation.Charge1.059"),
                        GetImage("Animation.Charge1.060"),
                        GetImage("Animation.Charge1.061"),
                        GetImage("Animation.Charge1.062"),
                        GetImage("Animation.Charge1.063"),
                        GetImage("Animation.Charge1.064"),
                        GetImage("Animation.Charge1.065"),
                        GetImage("Animation.Charge1.066"),
                        GetImage("Animation.Charge1.067"),
                        GetImage("Animation.Charge1.068"),
                        GetImage("Animation.Charge1.069"),
                        GetImage("Animation.Charge1.070"),
                        GetImage("Animation.Charge1.071"),
                        GetImage("Animation.Charge1.072"),
                        GetImage("Animation.Charge1.073"),
                        GetImage("Animation.Charge1.074"),
                        GetImage("Animation.Charge1.075"),
                        GetImage("Animation.Charge1.076"),
                        GetImage("Animation.Charge1.077"),
                        GetImage("Animation.Charge1.078"),
                        GetImage("Animation.Charge1.079"),
                        GetImage("Animation.Charge1.080"),
                        GetImage("Animation.Charge1.081"),
                        GetImage("Animation.Charge1.082"),
                        GetImage("Animation.Charge1.083"),
                        GetImage("Animation.Charge1.084"),
                        GetImage("Animation.Charge1.085"),
                        GetImage("Animation.Charge1.086"),
                        GetImage("Animation.Charge1.087"),
                        GetImage("Animation.Charge1.088"),
                        GetImage("Animation.Charge1.089")};

                    // Each caller gets its own array, so changing its elements does not affect
                    // later reads.
                    return returnvalue;
                }
            }

             /// <summary>
             /// Lock frames lockBg00 through lockBg12, 13 images in ascending order, with index n
             /// holding frame n.
             /// </summary>
             public static Image[] UnLockImages
            {
                get
                {
                    // Rebuilt on every read, with 13 GetImage calls per access.
                    Image[] returnvalue = {GetImage("Animation.Lock.lockBg00"),
                                    GetImage("Animation.Lock.lockBg01"),
                                    GetImage("Animation.Lock.lockBg02"),
                                    GetImage("Animation.Lock.lockBg03"),
                                    GetImage("Animation.Lock.lockBg04"),
                                    GetImage("Animation.Lock.lockBg05"),
                                    GetImage("Animation.Lock.lockBg06"),
                                    GetImage("Animation.Lock.lockBg07"),
                                    GetImage("Animation.Lock.lockBg08"),
                                    GetImage("Animation.Lock.lockBg09"),
                                    GetImage("Animation.Lock.lockBg10"),
                                    GetImage("Animation.Lock.lockBg11"),
                                    GetImage("Animation.Lock.lockBg12")};
                    // The array is new per read, so callers may reorder or replace its entries
                    // without affecting others.
                    return returnvalue;
                }
            }

            /// <summary>
            /// Four images, Animation1 to Animation4, at indexes 0 to 3.
            /// </summary>
            public static Image[] Animations
            {
                get
                {
                    // Built anew on each read, with four lookups.
                    Image[] returnvalue = { 
                        GetImage("Animation.Animation1"), 
                        GetImage("Animation.Animation2"),
                        GetImage("Animation.Animation3"),
                        GetImage("Animation.Animation4")};
                    return returnvalue;
                }
            }

            /// <summary>
            /// Five loading images from the Loading prefix: Loading1 at index 0 through Loading5 at
            /// index 4.
            /// </summary>
            public static Image[] Loadings
            {
                get
                {
                    // Rebuilt on every read, with five lookups in order.
                    Image[] images ={
                        GetImage("Loading.Loading1"),
                        GetImage("Loading.Loading2"),
                        GetImage("Loading.Loading3"),
                        GetImage("Loading.Loading4"),
                        GetImage("Loading.Loading5")};

                    return images;
                }
            }


            /// <summary>
            /// Cancel control image. Its active form uses the key suffix _Active.
            /// </summary>
            public static Image Cancel
            {
                get
                {
                    return GetImage("Control.Cancel");
                }
            }

            /// <summary>
            /// Active form of Cancel.
            /// </summary>
            public static Image Cancel_Active
            {
                get
                {
                    return GetImage("Control.Cancel_Active");
                }
            }

            /// <summary>
            /// OK control image. General.Ok is a separate key.
            /// </summary>
            public static Image Ok
            {
                get
                {
                    return GetImage("Control.Ok");
                }
            }

            /// <summary>
            /// Active form of Ok.
            /// </summary>
            public static Image Ok_Active
            {
                get
                {
                    return GetImage("Control.Ok_Active");
                }
            }

            /// <summary>
            /// Left button image, paired with RightButton.
            /// </summary>
            public static Image LeftButton
            {
                get
                {
                    return GetImage("Control.LeftButton");
                }
            }

            /// <summary>
            /// Right button image.
            /// </summary>
            public static Image RightButton
            {
                get
                {
                    return GetImage("Control.RightButton");
                }
            }

            /// <summary>
            /// Unselect image, paired with UnselectActive.
            /// </summary>
            public static Image Unselect
            {
                get
                {
                    return GetImage("Control.Unselect");
                }
            }

            /// <summary>
            /// Active unselect image.
            /// </summary>
            public static Image UnselectActive
            {
                get
                {
                    return GetImage("Control.UnselectActive");
                }
            }

            /// <summary>
            /// Checked image. CheckBox_Checked reads a different key.
            /// </summary>
            public static Image Checked
            {
                get
                {
                    return GetImage("Control.Checked");
                }
            }

            /// <summary>
            /// Uncheck image.
            /// </summary>
            public static Image Uncheck
            {
                get
                {
                    return GetImage("Control.Uncheck");
                }
            }

            /// <summary>
            /// Select-all image, paired with SelectAllActive.
            /// </summary>
            public static Image SelectAll
            {
                get
                {
                    return GetImage("Control.SelectAll");
                }
            }

            /// <summary>
            /// Active select-all image.
            /// </summary>
            public static Image SelectAllActive
            {
                get
                {
                    return GetImage("Control.SelectAllActive");
                }
            }

            /// <summary>
            /// Check box checked image.
            /// </summary>
            public static Image CheckBox_Checked
            {
                get
                {
                    return GetImage("Control.CheckBox_Checked");
                }
            }

            /// <summary>
            /// Check box unchecked image.
            /// </summary>
            public static Image CheckBox_UnChecked
            {
                get
                {
                    return GetImage("Control.CheckBox_UnChecked");
                }
            }

            /// <summary>
            /// Flip left image.
            /// </summary>
            public static Image Flip_Left
            {
                get
                {
                    return GetImage("Control.Flip_Left");
                }
            }

            /// <summary>
            /// Flip right image.
            /// </summary>
            public static Image Flip_Right
            {
                get
                {
                    return GetImage("Control.Flip_Right");
                }
            }

            /// <summary>
            /// List checked image, with an actived form and an unchecked form.
            /// </summary>
            public static Image List_Checked
            {
                get
                {
                    return GetImage("Control.List_Checked");
                }
            }

            /// <summary>
            /// List checked image in its actived form, with the key suffix _Actived.
            /// </summary>
            public static Image List_Checked_Actived
            {
                get
                {
                    return GetImage("Control.List_Checked_Actived");
                }
            }

            /// <summary>
            /// List unchecked image.
            /// </summary>
            public static Image List_UnChecked
            {
                get
                {
                    return GetImage("Control.List_UnChecked");
                }
            }

            /// <summary>
            /// Radio checked image.
            /// </summary>
            public static Image Radio_Checked
            {
                get
                {
                    return GetImage("Control.Radio_Checked");
                }
            }

            /// <summary>
            /// Radio unchecked image.
            /// </summary>
            public static Image Radio_UnChecked
            {
                get
                {
                    return GetImage("Control.Radio_UnChecked");
                }
            }

            /// <summary>
            /// Range box unit background, paired with its active form.
            /// </summary>
            public static Image RangeBoxUnitBackground
            {
                get
                {
                    return GetImage("Control.RangeBoxUnitBackground");
                }
            }

            /// <summary>
            /// Active range box unit background.
            /// </summary>
            public static Image RangeBoxUnitBackgroundActive
            {
                get
                {
                    return GetImage("Control.RangeBoxUnitBackgroundActive");
                }
            }

            /// <summary>
            /// Page up image.
            /// </summary>
            public static Image PageUp
            {
                get
                {
                    return GetImage("Control.PageUp");
                }
            }

            /// <summary>
            /// Page down image.
            /// </summary>
            public static Image PageDown
            {
                get
                {
                    return GetImage("Control.PageDown");
                }
            }

            /// <summary>
            /// Active point image, paired with Point_Normal.
            /// </summary>
            public static Image Point_Active
            {
                get
                {
                    return GetImage("Control.Point_Active");
                }
            }

            /// <summary>
            /// Normal point image.
            /// </summary>
            public static Image Point_Normal
            {
                get
                {
                    return GetImage("Control.Point_Normal");
                }
            }

            /// <summary>
            /// Candidate close image.
            /// </summary>
            public static Image Candidate_Close
            {
                get
                {
                    return GetImage("Control.Candidate_Close");
                }
            }

            /// <summary>
            /// Candidate collapse image, paired with Candidate_Expand.
            /// </summary>
            public static Image Candidate_Collapse
            {
                get
                {
                    return GetImage("Control.Candidate_Collapse");
                }
            }

            /// <summary>
            /// Candidate expand image.
            /// </summary>
            public static Image Candidate_Expand
            {
                get
                {
                    return GetImage("Control.Candidate_Expand");
                }
            }

            /// <summary>
            /// Toolbar separator line image, with the key segment Toolbar_Separateline.
            /// </summary>
            public static Image Toolbar_Separateline
            {
                get
                {
                    return GetImage("Control.Toolbar_Separateline");
                }
            }

            /// <summary>
            /// Colon image.
            /// </summary>
            public static Image Colon
            {
                get
                {
                    return GetImage("Control.Colon");
                }
            }

            /// <summary>
            /// On image. Read-only forms follow.
            /// </summary>
            public static Image On
            {
                get
                {
                    return GetImage("Control.On");
                }
            }

            /// <summary>
            /// Off image.
            /// </summary>
            public static Image Off
            {
                get
                {
                    return GetImage("Control.Off");
                }
            }

            /// <summary>
            /// Read-only on image.
            /// </summary>
            public static Image On_Readonly
            {
                get
                {
                    return GetImage("Control.On_Readonly");
                }
            }

            /// <summary>
            /// Read-only off image.
            /// </summary>
            public static Image Off_Readonly
            {
                get
                {
                    return GetImage("Control.Off_Readonly");
                }
            }

            /// <summary>
            /// Progress button pieces, in black and blue for each side.
            /// </summary>
            public static Image ProgressButtonLeftBlack
            {
                get
                {
                    return GetImage("Control.ProgressButtonLeftBlack");
                }
            }

            /// <summary>
            /// Blue left progress button.
            /// </summary>
            public static Image ProgressButtonLeftBlue
            {
                get
                {
                    return GetImage("Control.ProgressButtonLeftBlue");
                }
            }

            /// <summary>
            /// Black right progress button.
            /// </summary>
            public static Image ProgressButtonRightBlack
            {
                get
                {
                    return GetImage("Control.ProgressButtonRightBlack");
                }
            }

            /// <summary>
            /// Blue right progress button.
            /// </summary>
            public static Image ProgressButtonRightBlue
            {
                get
                {
                    return GetImage("Control.ProgressButtonRightBlue");
                }
            }

            #region Menu

            /// <summary>
            /// Nested menu images under Control.Menu. Inside Control, the name Menu resolves to
            /// this class, not to the top-level ImagesManager.Menu.
            /// </summary>
            public static class Menu
	        {
                /// <summary>
                /// Bottom menu image, paired with Top.
                /// </summary>
                public static Image Bottom
                {
                    get
                    {
                        return GetImage("Control.Menu.Bottom");
                    }
                }

                /// <summary>
                /// Top menu image.
                /// </summary>
                public static Image Top
                {
                    get
                    {
                        return GetImage("Control.Menu.Top");
                    }
                }

                /// <summary>
                /// Change view image.
                /// </summary>
                public static Image ChangeView
                {
                    get
                    {
                        return GetImage("Control.Menu.ChangeView");
                    }
                }

                /// <summary>
                /// Copy image.
                /// </summary>
                public static Image Copy
                {
                    get
                    {
                        return GetImage("Control.Menu.Copy");
                    }
                }

                /// <summary>
                /// Decrease image, paired with Increase.
                /// </summary>
                public static Image Decrease
                {
                    get
                    {
                        return GetImage("Control.Menu.Decrease");
                    }
                }

                /// <summary>
                /// Delete mode image.
                /// </summary>
                public static Image DeleteMode
                {
                    get
                    {
                        return GetImage("Control.Menu.DeleteMode");
                    }
                }

                /// <summary>
                /// Detail data image.
                /// </summary>
                public static Image DetailData
                {
                    get
                    {
                        return GetImage("Control.Menu.DetailData");
                    }
                }

                /// <summary>
                /// Edit image. General.Edit is a separate key.
                /// </summary>
                public static Image Edit
                {
                    get
                    {
                        return GetImage("Control.Menu.Edit");
                    }
                }

                /// <summary>
                /// Edit number image.
                /// </summary>
                public static Image EditNumber
                {
                    get
                    {
                        return GetImage("Control.Menu.EditNumber");
                    }
                }

                /// <summary>
                /// Edit page number image.
                /// </summary>
                public static Image EditPageNum
                {
                    get
                    {
                        return GetImage("Control.Menu.EditPageNum");
                    }
                }

                /// <summary>
                /// Execute image.
                /// </summary>
                public static Image Execute
                {
                    get
                    {
                        return GetImage("Control.Menu.Execute");
                    }
                }

                /// <summary>
                /// Export image. General.Export is a separate key.
                /// </summary>
                public static Image Export
                {
                    get
                    {
                        return GetImage("Control.Menu.Export");
                    }
                }

                /// <summary>
                /// Increase image.
                /// </summary>
                public static Image Increase
                {
                    get
                    {
                        return GetImage("Control.Menu.Increase");
                    }
                }

                /// <summary>
                /// Move image.
                /// </summary>
                public static Image Move
                {
                    get
                    {
                        return GetImage("Control.Menu.Move");
                    }
                }

                /// <summary>
                /// New folder image. General.FolderAdd is a separate key.
                /// </summary>
                public static Image NewFolder
                {
                    get
                    {
                        return GetImage("Control.Menu.NewFolder");
                    }
                }

                /// <summary>
                /// New task image. General.NewTask is a separate key.
                /// </summary>
                public static Image NewTask
                {
                    get
                    {
                        return GetImage("Control.Menu.NewTask");
                    }
                }

                /// <summary>
                /// OK image, with the key segment OK in capitals.
                /// </summary>
                public static Image OK
                {
                    get
                    {
                        return GetImage("Control.Menu.OK");
                    }
                }

                /// <summary>
                /// QR code image. Setup.CloudService.QRCode is a separate key.
                /// </summary>
                public static Image QRCode
                {
                    get
                    {
                        return GetImage("Control.Menu.QRCode");
                    }
                }

                /// <summary>
                /// Rename image.
                /// </summary>
                public static Image Rename
                {
                    get
                    {
                        return GetImage("Control.Menu.Rename");
                    }
                }

                /// <summary>
                /// Reset image.
                /// </summary>
                public static Image Reset
                {
                    get
                    {
                        return GetImage("Control.Menu.Reset");
                    }
                }

                /// <summary>
                /// Restart image.
                /// </summary>
                public static Image Restart
                {
                    get
                    {
                        return GetImage("Control.Menu.Restart");
                    }
                }

                /// <summary>
                /// Reverse image.
                /// </summary>
                public static Image Reverse
                {
                    get
                    {
                        return GetImage("Control.Menu.Reverse");
                    }
                }

                /// <summary>
                /// Save image.
                /// </summary>
                public static Image Save
                {
                    get
                    {
                        return GetImage("Control.Menu.Save");
                    }
                }

                /// <summary>
                /// The SDC_ images here are menu-specific. The SDC class reads its own keys.
                /// </summary>
                public static Image SDC_Commit
                {
                    get
                    {
                        return GetImage("Control.Menu.SDC_Commit");
                    }
                }

                /// <summary>
                /// SDC communication status, menu variant.
                /// </summary>
                public static Image SDC_CommStatus
                {
                    get
                    {
                        return GetImage("Control.Menu.SDC_CommStatus");
                    }
                }

                /// <summary>
                /// SDC device status, menu variant.
                /// </summary>
                public static Image SDC_DeviceStatus
                {
                    get
                    {
                        return GetImage("Control.Menu.SDC_DeviceStatus");
                    }
                }

                /// <summary>
                /// SDC help, menu variant.
                /// </summary>
                public static Image SDC_Help
                {
                    get
                    {
                        return GetImage("Control.Menu.SDC_Help");
                    }
                }

                /// <summary>
                /// SDC next image, paired with SDC_Prev.
                /// </summary>
                public static Image SDC_Next
                {
                    get
                    {
                        return GetImage("Control.Menu.SDC_Next");
                    }
                }

                /// <summary>
                /// SDC previous image.
                /// </summary>
                public static Image SDC_Prev
                {
                    get
                    {
                        return GetImage("Control.Menu.SDC_Prev");
                    }
                }

                /// <summary>
                /// SDC reference image. SDC.TemperatureRef is a separate key.
                /// </summary>
                public static Image SDC_Ref
                {
                    get
                    {
                        return GetImage("Control.Menu.SDC_Ref");
                    }
                }

                /// <summary>
                /// Search image.
                /// </summary>
                public static Image Search
                {
                    get
                    {
                        return GetImage("Control.Menu.Search");
                    }
                }

                /// <summary>
                /// Stop image.
                /// </summary>
                public static Image Stop
                {
                    get
                    {
                        return GetImage("Control.Menu.Stop");
                    }
                }

                /// <summary>
                /// View image entry.
                /// </summary>
                public static Image ViewImage
                {
                    get
                    {
                        return GetImage("Control.Menu.ViewImage");
                    }
                }

                /// <summary>
                /// View result image.
                /// </summary>
                public static Image ViewResult
                {
                    get
                    {
                        return GetImage("Control.Menu.ViewResult");
                    }
                }

                /// <summary>
                /// Zero image.
                /// </summary>
                public static Image Zero
                {
                    get
                    {
                        return GetImage("Control.Menu.Zero");
                    }
                }
            }

            #endregion
        }



        /// <summary>
        /// Keyboard images. The class sits directly in ImagesManager, but its keys live under
        /// Control.Keyboard.
        /// </summary>
        public static class Keyboard
        {
            /// <summary>
            /// Clear image, paired with ClearActive.
            /// </summary>
            public static Image Clear
            {
                get
                {
                    return GetImage("Control.Keyboard.Clear");
                }
            }

            /// <summary>
            /// Active clear image, with the key suffix _Active.
            /// </summary>
            public static Image ClearActive
            {
                get
                {
                    return GetImage("Control.Keyboard.Clear_Active");
                }
            }

            /// <summary>
            /// Its key spells FullKeyBoard_Candidate with a capital B, unlike the other
            /// FullKeyboard keys.
            /// </summary>
            public static Image FullKeyboard_Candidate
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyBoard_Candidate");
                }
            }

            /// <summary>
            /// Function key set, with active and disable forms following.
            /// </summary>
            public static Image FullKeyboard_Function
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Function");
                }
            }

            /// <summary>
            /// Active function key image.
            /// </summary>
            public static Image FullKeyboard_FunctionActive
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_FunctionActive");
                }
            }

            /// <summary>
            /// Disabled function key image.
            /// </summary>
            public static Image FullKeyboard_FunctionDisable
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_FunctionDisable");
                }
            }

            /// <summary>
            /// Lowercase key set, with active and disable forms.
            /// </summary>
            public static Image FullKeyboard_Lowercase
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Lowercase");
                }
            }

            /// <summary>
            /// Active lowercase image.
            /// </summary>
            public static Image FullKeyboard_LowercaseActive
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_LowercaseActive");
                }
            }

            /// <summary>
            /// Disabled lowercase image.
            /// </summary>
            public static Image FullKeyboard_LowercaseDisable
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_LowercaseDisable");
                }
            }

            /// <summary>
            /// Number key set, with active and disable forms.
            /// </summary>
            public static Image FullKeyboard_Number
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Number");
                }
            }

            /// <summary>
            /// Active number image.
            /// </summary>
            public static Image FullKeyboard_NumberActive
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_NumberActive");
                }
            }

            /// <summary>
            /// Disabled number image.
            /// </summary>
            public static Image FullKeyboard_NumberDisable
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_NumberDisable");
                }
            }

            /// <summary>
            /// The property has no 1, but the key is FullKeyboard_Symbol1. The Symbol2 properties
            /// put the 2 at the end of the name instead.
            /// </summary>
            public static Image FullKeyboard_Symbol
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Symbol1");
                }
            }

            /// <summary>
            /// Active first symbol set, with the key FullKeyboard_Symbol1Active.
            /// </summary>
            public static Image FullKeyboard_SymbolActive
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Symbol1Active");
                }
            }

            /// <summary>
            /// Disabled first symbol set.
            /// </summary>
            public static Image FullKeyboard_SymbolDisable
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Symbol1Disable");
                }
            }

            /// <summary>
            /// Second symbol set.
            /// </summary>
            public static Image FullKeyboard_Symbol2
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Symbol2");
                }
            }

            /// <summary>
            /// Active second symbol set. The property ends in 2, while the key puts 2 before
            /// Active.
            /// </summary>
            public static Image FullKeyboard_SymbolActive2
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Symbol2Active");
                }
            }

            /// <summary>
            /// Disabled second symbol set, with the same naming difference.
            /// </summary>
            public static Image FullKeyboard_SymbolDisable2
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Symbol2Disable");
                }
            }

            /// <summary>
            /// Uppercase key set, with active and disable forms.
            /// </summary>
            public static Image FullKeyboard_Uppercase
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_Uppercase");
                }
            }

            /// <summary>
            /// Active uppercase image.
            /// </summary>
            public static Image FullKeyboard_UppercaseActive
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_UppercaseActive");
                }
            }

            /// <summary>
            /// Disabled uppercase image.
            /// </summary>
            public static Image FullKeyboard_UppercaseDisable
            {
                get
                {
                    return GetImage("Control.Keyboard.FullKeyboard_UppercaseDisable");
                }
            }

            /// <summary>
            /// Numeric keypad image. Its forms use _Active and _Disable suffixes with an
            /// underscore.
            /// </summary>
            public static Image NumericKeypad
            {
                get
                {
                    return GetImage("Control.Keyboard.NumericKeypad");
                }
            }

            /// <summary>
            /// Active numeric keypad.
            /// </summary>
            public static Image NumericKeypadActive
            {
                get
                {
                    return GetImage("Control.Keyboard.NumericKeypad_Active");
                }
            }

            /// <summary>
            /// Disabled numeric keypad.
            /// </summary>
            public static Image NumericKeypadDisable
            {
                get
                {
                    return GetImage("Control.Keyboard.NumericKeypad_Disable");
                }
            }

            /// <summary>
            /// Numeric password pad, with active, disable and point images.
            /// </summary>
            public static Image NumPassword
            {
                get
                {
                    return GetImage("Control.Keyboard.NumPassword");
                }
            }

            /// <summary>
            /// Active numeric password pad.
            /// </summary>
            public static Image NumPassword_Active
            {
                get
                {
                    return GetImage("Control.Keyboard.NumPassword_Active");
                }
            }

            /// <summary>
            /// Disabled numeric password pad.
            /// </summary>
            public static Image NumPassword_Disable
            {
                get
                {
                    return GetImage("Control.Keyboard.NumPassword_Disable");
                }
            }

            /// <summary>
            /// Point image for the numeric password pad.
            /// </summary>
            public static Image NumPassword_Point
            {
                get
                {
                    return GetImage("Control.Keyboard.NumPassword_Point");
                }
            }

            /// <summary>
            /// Unit history bar image.
            /// </summary>
            public static Image UnitHistoryBar
            {
                get
                {
                    return GetImage("Control.Keyboard.UnitHistoryBar");
                }
            }
        }

        /// <summary>
        /// Main screen images, plus two nested settings classes whose keys extend the
        /// MainScreen.Main1 segment.
        /// </summary>
        public class MainScreen
        {
            /// <summary>
            /// BackGround_1 reads MainScreen.Main1, the same segment the nested settings classes
            /// use as their key prefix.
            /// </summary>
            public static Image BackGround_1
            {
                get
                {
                    return GetImage("MainScreen.Main1");
                }
            }

            /// <summary>
            /// Plain main background. BackGround_Circle and FullBackground read other keys.
            /// </summary>
            public static Image BackGround
            {
                get
                {
                    return GetImage("MainScreen.Background");
                }
            }

            /// <summary>
            /// Circle background variant.
            /// </summary>
            public static Image BackGround_Circle
            {
                get
                {
                    return GetImage("MainScreen.Background_Circle");
                }
            }

            /// <summary>
            /// Split line image.
            /// </summary>
            public static Image SplitLine
            {
                get
                {
                    return GetImage("MainScreen.SplitLine");
                }
            }

            /// <summary>
            /// Control center button, paired with its active form.
            /// </summary>
            public static Image Main3_ControlCenter
            {
                get
                {
                    return GetImage("MainScreen.Main3_ControlCenter");
                }
            }

            /// <summary>
            /// Active control center button.
            /// </summary>
            public static Image Main3_ControlCenterActive
            {
                get
                {
                    return GetImage("MainScreen.Main3_ControlCenterActive");
                }
            }

            /// <summary>
            /// Menu button, paired with its active form.
            /// </summary>
            public static Image Main3_Menu
            {
                get
                {
                    return GetImage("MainScreen.Main3_Menu");
                }
            }

            /// <summary>
            /// Active menu button.
            /// </summary>
            public static Image Main3_MenuActive
            {
                get
                {
                    return GetImage("MainScreen.Main3_MenuActive");
                }
            }

            /// <summary>
            /// Five HartSearch images, keyed by number from 1 to 5. They are separate properties,
            /// not an array like Control.Loadings.
            /// </summary>
            public static Image HartSearch1
            {
                get
                {
                    return GetImage("MainScreen.HartSearch.1");
                }
            }

            /// <summary>
            /// HartSearch image 2.
            /// </summary>
            public static Image HartSearch2
            {
                get
                {
                    return GetImage("MainScreen.HartSearch.2");
                }
            }

            /// <summary>
            /// HartSearch image 3.
            /// </summary>
            public static Image HartSearch3
            {
                get
                {
                    return GetImage("MainScreen.HartSearch.3");
                }
            }

            /// <summary>
            /// HartSearch image 4.
            /// </summary>
            public static Image HartSearch4
            {
                get
                {
                    return GetImage("MainScreen.HartSearch.4");
                }
            }

            /// <summary>
            /// HartSearch image 5, the last in the numbered set.
            /// </summary>
            public static Image HartSearch5
            {
                get
                {
                    return GetImage("MainScreen.HartSearch.5");
                }
            }

            /// <summary>
            /// Unlock bar background. The key segment capitalises Unlock differently from the
            /// property.
            /// </summary>
            public static Image UnLockbarBackground
            {
                get
                {
                    return GetImage("MainScreen.UnlockBarBackground");
                }
            }

            /// <summary>
            /// Full background, with the key segment FullBackGround.
            /// </summary>
            public static Image FullBackground
            {
                get
                {
                    return GetImage("MainScreen.FullBackGround");
                }
            }

            /// <summary>
            /// Top image, paired with Bottom.
            /// </summary>
            public static Image Top
            {
                get
                {
                    return GetImage("MainScreen.Top");
                }
            }

            /// <summary>
            /// Authorization top image.
            /// </summary>
            public static Image AuthorizationTop
            {
                get
                {
                    return GetImage("MainScreen.AuthorizationTop");
                }
            }

            /// <summary>
            /// Bottom image.
            /// </summary>
            public static Image Bottom
            {
                get
                {
                    return GetImage("MainScreen.Bottom");
                }
            }

            /// <summary>
            /// Property HalfTopBackground reads the key TopHalfBackground.
            /// </summary>
            public static Image HalfTopBackground
            {
                get
                {
                    return GetImage("MainScreen.TopHalfBackground");
                }
            }

            /// <summary>
            /// Property HalfBottomBackground reads the key BottomHalfBackground.
            /// </summary>
            public static Image HalfBottomBackground
            {
                get
                {
                    return GetImage("MainScreen.BottomHalfBackground");
                }
            }

            /// <summary>
            /// Down title bar background.
            /// </summary>
            public static Image DownTitleBarBack
            {
                get
                {
                    return GetImage("MainScreen.DownTitleBarBack");
                }
            }

            /// <summary>
            /// Top title bar background.
            /// </summary>
            public static Image TopTitleBarBack
            {
                get
                {
                    return GetImage("MainScreen.TopTitleBarBack");
                }
            }

            /// <summary>
            /// Scale panel background.
            /// </summary>
            public static Image ScalePanelBack
            {
                get
                {
                    return GetImage("MainScreen.ScalePanelBack");
                }
            }

            /// <summary>
            /// NPN icon. ElectricSettings.NPN reads a different key.
            /// </summary>
            public static Image NPNIcon
            {
                get
                {
                    return GetImage("MainScreen.NPNIcon");
                }
            }

            /// <summary>
            /// PNP icon. ElectricSettings.PNP reads a different key.
            /// </summary>
            public static Image PNPIcon
            {
                get
                {
                    return GetImage("MainScreen.PNPIcon");
                }
            }

            /// <summary>
            /// Tare icon.
            /// </summary>
            public static Image TareIcon
            {
                get
                {
                    return GetImage("MainScreen.TareIcon");
                }
            }

            /// <summary>
            /// Stability icon.
            /// </summary>
            public static Image StabilityIcon
            {
                get
                {
                    return GetImage("MainScreen.StabilityIcon");
                }
            }

            /// <summary>
            /// Big step image, paired with SmallStep.
            /// </summary>
            public static Image BigStep
            {
                get
                {
                    return GetImage("MainScreen.BigStep");
                }
            }

            /// <summary>
            /// Small step image.
            /// </summary>
            public static Image SmallStep
            {
                get
                {
                    return GetImage("MainScreen.SmallStep");
                }
            }

            /// <summary>
            /// Property PressureTypeIcon reads the key PressureType, without the Icon suffix.
            /// </summary>
            public static Image PressureTypeIcon
            {
                get
                {
                    return GetImage("MainScreen.PressureType");
                }
            }

            /// <summary>
            /// Property ReadingRateIcon reads the key ReadingRate.
            /// </summary>
            public static Image ReadingRateIcon
            {
                get
                {
                    return GetImage("MainScreen.ReadingRate");
                }
            }

            /// <summary>
            /// Property AlarmIcon reads the key Alarm.
            /// </summary>
            public static Image AlarmIcon
            {
                get
                {
                    return GetImage("MainScreen.Alarm");
                }
            }

            /// <summary>
            /// Filter icon. The key keeps the Icon suffix here.
            /// </summary>
            public static Image FilterIcon
            {
                get
                {
                    return GetImage("MainScreen.FilterIcon");
                }
            }

            /// <summary>
            /// Min image, paired with Max.
            /// </summary>
            public static Image Min
            {
                get
                {
                    return GetImage("MainScreen.Min");
                }
            }

            /// <summary>
            /// Max image.
            /// </summary>
            public static Image Max
            {
                get
                {
                    return GetImage("MainScreen.Max");
                }
            }

            /// <summary>
            /// Switch closed image.
            /// </summary>
            public static Image SwitchClosed
            {
                get
                {
                    return GetImage("MainScreen.SwitchClosed");
                }
            }

            /// <summary>
            /// Property SwitchOpen reads the key SwitchOpened.
            /// </summary>
            public static Image SwitchOpen
            {
                get
                {
                    return GetImage("MainScreen.SwitchOpened");
                }
            }

            /// <summary>
            /// Switch closed action image.
            /// </summary>
            public static Image SwitchClosedAction
            {
                get
                {
                    return GetImage("MainScreen.SwitchClosedAction");
                }
            }

            /// <summary>
            /// Switch open action image. Its key uses SwitchOpenAction, not Opened.
            /// </summary>
            public static Image SwitchOpenAction
            {
                get
                {
                    return GetImage("MainScreen.SwitchOpenAction");
                }
            }

            /// <summary>
            /// New task panel background.
            /// </summary>
            public static Image TaskNewPanelBack
            {
                get
                {
                    return GetImage("MainScreen.TaskNewPanelBack");
                }
            }

            /// <summary>
            /// Property MainFromPanelBack reads the key RadioFromPanelBack.
            /// </summary>
            public static Image MainFromPanelBack
            {
                get
                {
                    return GetImage("MainScreen.RadioFromPanelBack");
                }
            }

            /// <summary>
            /// Full panel background.
            /// </summary>
            public static Image FullPanelBack
            {
                get
                {
                    return GetImage("MainScreen.FullPanelBack");
                }
            }

            /// <summary>
            /// HART wiring images keyed Hart_ with IPIR, EPIR and EPER variants, each with an
            /// _Active form.
            /// </summary>
            public static Image HartWiringIPIR
            {
                get
                {
                    return GetImage("MainScreen.Hart_IPIR");
                }
            }

            /// <summary>
            /// Active form of the IPIR wiring image.
            /// </summary>
            public static Image HartWiringIPIRActive
            {
                get
                {
                    return GetImage("MainScreen.Hart_IPIR_Active");
                }
            }

            /// <summary>
            /// EPIR wiring image.
            /// </summary>
            public static Image HartWiringEPIR
            {
                get
                {
                    return GetImage("MainScreen.Hart_EPIR");
                }
            }

            /// <summary>
            /// Active form of the EPIR wiring image.
            /// </summary>
            public static Image HartWiringEPIRActive
            {
                get
                {
                    return GetImage("MainScreen.Hart_EPIR_Active");
                }
            }

            /// <summary>
            /// EPER wiring image.
            /// </summary>
            public static Image HartWiringEPER
            {
                get
                {
                    return GetImage("MainScreen.Hart_EPER");
                }
            }

            /// <summary>
            /// Active form of the EPER wiring image.
            /// </summary>
            public static Image HartWiringEPERActive
            {
                get
                {
                    return GetImage("MainScreen.Hart_EPER_Active");
                }
            }

            /// <summary>
            /// Switch wiring images keyed Switch_, with Normal, IP and EP variants and no active
            /// forms.
            /// </summary>
            public static Image SwitchWiringNormal
            {
                get
                {
                    return GetImage("MainScreen.Switch_Normal");
                }
            }

            /// <summary>
            /// IP switch wiring image.
            /// </summary>
            public static Image SwitchWiringIP
            {
                get
                {
                    return GetImage("MainScreen.Switch_IP");
                }
            }

            /// <summary>
            /// EP switch wiring image.
            /// </summary>
            public static Image SwitchWiringEP
            {
                get
                {
                    return GetImage("MainScreen.Switch_EP");
                }
            }

            /// <summary>
            /// Electric settings images under MainScreen.Main1.ElectricSettings. Each item has a
            /// plain and an Active key.
            /// </summary>
            public static class ElectricSettings 
            {
                /// <summary>
                /// Electric menu background, with no active form.
                /// </summary>
                public static Image ElectricMenuBackground
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.ElectricMenuBackground");
                    }
                }

                /// <summary>
                /// Filter item image.
                /// </summary>
                public static Image Filter
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Filter");
                    }
                }

                /// <summary>
                /// Active filter item image.
                /// </summary>
                public static Image FilterActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.FilterActive");
                    }
                }

                /// <summary>
                /// Hart item image.
                /// </summary>
                public static Image Hart
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Hart");
                    }
                }

                /// <summary>
                /// Active Hart item image.
                /// </summary>
                public static Image HartActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.HartActive");
                    }
                }

                /// <summary>
                /// mA item image.
                /// </summary>
                public static Image mA
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.mA");
                    }
                }

                /// <summary>
                /// Active mA item image.
                /// </summary>
                public static Image mAActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.mAActive");
                    }
                }

                /// <summary>
                /// V item image.
                /// </summary>
                public static Image V
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.V");
                    }
                }

                /// <summary>
                /// Active V item image.
                /// </summary>
                public static Image VActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.VActive");
                    }
                }

                #region Function Buttons

                /// <summary>
                /// Zero function button. PressureSettings.Zero reads a different key.
                /// </summary>
                public static Image Zero
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Zero");
                    }
                }

                /// <summary>
                /// Active zero function button.
                /// </summary>
                public static Image ZeroActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.ZeroActive");
                    }
                }

                /// <summary>
                /// Scale function button.
                /// </summary>
                public static Image Scale
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Scale");
                    }
                }

                /// <summary>
                /// Active scale function button.
                /// </summary>
                public static Image ScaleActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.ScaleActive");
                    }
                }

                /// <summary>
                /// Peak function button.
                /// </summary>
                public static Image Peak
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Peak");
                    }
                }

                /// <summary>
                /// Active peak function button.
                /// </summary>
                public static Image PeakActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.PeakActive");
                    }
                }

                /// <summary>
                /// Resolution function button.
                /// </summary>
                public static Image Resolution
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Resolution");
                    }
                }

                /// <summary>
                /// Active resolution function button.
                /// </summary>
                public static Image ResolutionActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.ResolutionActive");
                    }
                }

                /// <summary>
                /// Switch function button.
                /// </summary>
                public static Image Switch
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Switch");
                    }
                }

                /// <summary>
                /// Active switch function button.
                /// </summary>
                public static Image SwitchActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.SwitchActive");
                    }
                }

                #region Switch Wiring

                /// <summary>
                /// PNP switch wiring item, distinct from MainScreen.PNPIcon.
                /// </summary>
                public static Image PNP
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.PNP");
                    }
                }

                /// <summary>
                /// NPN switch wiring item.
                /// </summary>
                public static Image NPN
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.NPN");
                    }
                }

                /// <summary>
                /// Mec switch wiring item.
                /// </summary>
                public static Image Mec
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Mec");
                    }
                }

                /// <summary>
                /// The active PNP and NPN keys end in Actived, while MecActive uses Active.
                /// </summary>
                public static Image PNPActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.PNPActived");
                    }
                }

                /// <summary>
                /// Active NPN item, with the key suffix Actived.
                /// </summary>
                public static Image NPNActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.NPNActived");
                    }
                }

                /// <summary>
                /// Active Mec item, with the key suffix Active.
                /// </summary>
                public static Image MecActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.MecActive");
                    }
                }
                #endregion

                /// <summary>
                /// Settings item image.
                /// </summary>
                public static Image Settings
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Settings");
                    }
                }

                /// <summary>
                /// Active settings item image.
                /// </summary>
                public static Image SettingsActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.SettingsActive");
                    }
                }

                /// <summary>
                /// Search item image.
                /// </summary>
                public static Image Search
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Search");
                    }
                }

                /// <summary>
                /// Active search item image.
                /// </summary>
                public static Image SearchActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.SearchActive");
                    }
                }

                /// <summary>
                /// Service item image.
                /// </summary>
                public static Image Service
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Service");
                    }
                }

                /// <summary>
                /// Active service item image.
                /// </summary>
                public static Image ServiceActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.ServiceActive");
                    }
                }

                /// <summary>
                /// Process item image.
                /// </summary>
                public static Image Process
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.Process");
                    }
                }

                /// <summary>
                /// Active process item image.
                /// </summary>
                public static Image ProcessActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.ProcessActive");
                    }
                }

                /// <summary>
                /// SwReset item image.
                /// </summary>
                public static Image SwReset
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.SwReset");
                    }
                }

                /// <summary>
                /// Active SwReset item image.
                /// </summary>
                public static Image SwResetActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.ElectricSettings.SwResetActive");
                    }
                }
                #endregion
            }

            /// <summary>
            /// Pressure settings images under MainScreen.Main1.PressureSettings, mostly in plain
            /// and Active pairs.
            /// </summary>
            public static class PressureSettings
            {
                /// <summary>
                /// Pressure menu background, with no active form.
                /// </summary>
                public static Image PressureMenuBackground
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.PressureMenuBackground");
                    }
                }

                /// <summary>
                /// Filter item image.
                /// </summary>
                public static Image Filter
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.Filter");
                    }
                }

                /// <summary>
                /// Active filter item image.
                /// </summary>
                public static Image FilterActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.FilterActive");
                    }
                }

                /// <summary>
                /// Zero item image.
                /// </summary>
                public static Image Zero
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.Zero");
                    }
                }

                /// <summary>
                /// Active zero item image.
                /// </summary>
                public static Image ZeroActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.ZeroActive");
                    }
                }

                /// <summary>
                /// Custom scale item image.
                /// </summary>
                public static Image CustomScale
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.CustomScale");
                    }
                }

                /// <summary>
                /// Active custom scale item image.
                /// </summary>
                public static Image CustomScaleActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.CustomScaleActive");
                    }
                }

                /// <summary>
                /// Information item image.
                /// </summary>
                public static Image Information
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.Information");
                    }
                }

                /// <summary>
                /// Active information item image.
                /// </summary>
                public static Image InformationActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.InformationActive");
                    }
                }

                /// <summary>
                /// Peak item image.
                /// </summary>
                public static Image Peak
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.Peak");
                    }
                }

                /// <summary>
                /// Active peak item image.
                /// </summary>
                public static Image PeakActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.PeakActive");
                    }
                }

                /// <summary>
                /// Unit item image.
                /// </summary>
                public static Image Unit
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.Unit");
                    }
                }

                /// <summary>
                /// Active unit item image.
                /// </summary>
                public static Image UnitActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.UnitActive");
                    }
                }

                /// <summary>
                /// Resolution item image.
                /// </summary>
                public static Image Resolution
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.Resolution");
                    }
                }

                /// <summary>
                /// Active resolution item image.
                /// </summary>
                public static Image ResolutionActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.ResolutionActive");
                    }
                }

                /// <summary>
                /// Settings item image.
                /// </summary>
                public static Image Settings
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.Settings");
                    }
                }

                /// <summary>
                /// Active settings item image.
                /// </summary>
                public static Image SettingsActive
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.SettingsActive");
                    }
                }

                /// <summary>
                /// Pressure setting panel background, with no active form.
                /// </summary>
                public static Image PSettingPanelBackground
                {
                    get
                    {
                        return GetImage("MainScreen.Main1.PressureSettings.PSettingPanelBackground");
                    }
                }
            }
        }

        /// <summary>
        /// Channel images under the Channels prefix, with Middle and Large size subgroups. Several
        /// properties have names that differ from their keys.
        /// </summary>
        public class Channel
        {
            /// <summary>
            /// Autotune image.
            /// </summary>
            public static Image Autotune
            {
                get
                {
                    return GetImage("Channels.Autotune");
                }
            }

            /// <summary>
            /// The property spelled Barotemer reads the key Channels.Barometer.
            /// </summary>
            public static Image Barotemer
            {
                get
                {
                    return GetImage("Channels.Barometer");
                }
            }

            /// <summary>
            /// Negative supply sensor, read from the key segment Ch_NSupply.
            /// </summary>
            public static Image NegativeSupplySensor
            {
                get
                {
                    return GetImage("Channels.Ch_NSupply");
                }
            }

            /// <summary>
            /// Positive supply sensor, read from the key segment Ch_PSupply.
            /// </summary>
            public static Image PositiveSupplySensor
            {
                get
                {
                    return GetImage("Channels.Ch_PSupply");
                }
            }

            /// <summary>
            /// Input channel image.
            /// </summary>
            public static Image Input
            {
                get
                {
                    return GetImage("Channels.Ch_Input");
                }
            }

            /// <summary>
            /// Output channel image, paired with Output_Active.
            /// </summary>
            public static Image Output
            {
                get
                {
                    return GetImage("Channels.Ch_Output");
                }
            }

            /// <summary>
            /// Active output channel image.
            /// </summary>
            public static Image Output_Active
            {
                get
                {
                    return GetImage("Channels.Ch_Output_Active");
                }
            }

            /// <summary>
            /// Pressure channel image. Pressure_Large is a separate key.
            /// </summary>
            public static Image Pressure
            {
                get
                {
                    return GetImage("Channels.Ch_Pressure");
                }
            }

            /// <summary>
            /// Hart channel image, paired with Hart_Active.
            /// </summary>
            public static Image Hart
            {
                get
                {
                    return GetImage("Channels.Ch_Hart");
                }
            }

            /// <summary>
            /// Active Hart channel image.
            /// </summary>
            public static Image Hart_Active
            {
                get
                {
                    return GetImage("Channels.Ch_Hart_Active");
                }
            }

            /// <summary>
            /// IPMH channel image, with its active form.
            /// </summary>
            public static Image IPMH
            {
                get
                {
                    return GetImage("Channels.Ch_IPMH");
                }
            }

            /// <summary>
            /// Active IPMH channel image.
            /// </summary>
            public static Image IPMH_Active
            {
                get
                {
                    return GetImage("Channels.Ch_IPMH_Active");
                }
            }

            /// <summary>
            /// IPML channel image, with its active form.
            /// </summary>
            public static Image IPML
            {
                get
                {
                    return GetImage("Channels.Ch_IPML");
                }
            }

            /// <summary>
            /// Active IPML channel image.
            /// </summary>
            public static Image IPML_Active
            {
                get
                {
                    return GetImage("Channels.Ch_IPML_Active");
                }
            }

            /// <summary>
            /// mAIn channel image, with its active form.
            /// </summary>
            public static Image mAIn
            {
                get
                {
                    return GetImage("Channels.Ch_mAIn");
                }
            }

            /// <summary>
            /// Active mAIn channel image.
            /// </summary>
            public static Image mAIn_Active
            {
                get
                {
                    return GetImage("Channels.Ch_mAIn_Active");
                }
            }

            /// <summary>
            /// mVIn channel image, with its active form.
            /// </summary>
            public static Image mVIn
            {
                get
                {
                    return GetImage("Channels.Ch_mVIn");
                }
            }

            /// <summary>
            /// Active mVIn channel image.
            /// </summary>
            public static Image mVIn_Active
            {
                get
                {
                    return GetImage("Channels.Ch_mVIn_Active");
                }
            }

            /// <summary>
            /// mAOut channel image, with its active form.
            /// </summary>
            public static Image mAOut
            {
                get
                {
                    return GetImage("Channels.Ch_mAOut");
                }
            }

            /// <summary>
            /// Active mAOut channel image.
            /// </summary>
            public static Image mAOut_Active
            {
                get
                {
                    return GetImage("Channels.Ch_mAOut_Active");
                }
            }

            /// <summary>
            /// SW channel image. The Middle and Large sets call it Switch.
            /// </summary>
            public static Image SW
            {
                get
                {
                    return GetImage("Channels.Ch_SW");
                }
            }

            /// <summary>
            /// Active SW channel image.
            /// </summary>
            public static Image SW_Active
            {
                get
                {
                    return GetImage("Channels.Ch_SW_Active");
                }
            }

            /// <summary>
            /// VIn channel image, with its active form.
            /// </summary>
            public static Image VIn
            {
                get
                {
                    return GetImage("Channels.Ch_VIn");
                }
            }

            /// <summary>
            /// Active VIn channel image.
            /// </summary>
            public static Image VIn_Active
            {
                get
                {
                    return GetImage("Channels.Ch_VIn_Active");
                }
            }

            /// <summary>
            /// VOut channel image, with its active form.
            /// </summary>
            public static Image VOut
            {
                get
                {
                    return GetImage("Channels.Ch_VOut");
                }
            }

            /// <summary>
            /// Active VOut channel image.
            /// </summary>
            public static Image VOut_Active
            {
                get
                {
                    return GetImage("Channels.Ch_VOut_Active");
                }
            }

            /// <summary>
            /// VPower channel image. The Middle and Large sets use Power instead.
            /// </summary>
            public static Image VPower
            {
                get
                {
                    return GetImage("Channels.Ch_VPower");
                }
            }

            /// <summary>
            /// Active VPower channel image.
            /// </summary>
            public static Image VPower_Active
            {
                get
                {
                    return GetImage("Channels.Ch_VPower_Active");
                }
            }

            /// <summary>
            /// EPA reads the PMA keys; EPB below likewise reads PMB. The Middle and Large sets key
            /// them as EPA and EPB.
            /// </summary>
            public static Image EPA
            {
                get
                {
                    return GetImage("Channels.PMA");
                }
            }

            /// <summary>
            /// Active EPA image, from the PMA_Active key.
            /// </summary>
            public static Image EPA_Active
            {
                get
                {
                    return GetImage("Channels.PMA_Active");
                }
            }

            /// <summary>
            /// Mini EPA image, from the PMA_Mini key.
            /// </summary>
            public static Image EPA_Mini
            {
                get
                {
                    return GetImage("Channels.PMA_Mini");
                }
            }

            /// <summary>
            /// EPB image, from the PMB key.
            /// </summary>
            public static Image EPB
            {
                get
                {
                    return GetImage("Channels.PMB");
                }
            }

            /// <summary>
            /// Active EPB image, from the PMB_Active key.
            /// </summary>
            public static Image EPB_Active
            {
                get
                {
                    return GetImage("Channels.PMB_Active");
                }
            }

            /// <summary>
            /// Mini EPB image, from the PMB_Mini key.
            /// </summary>
            public static Image EPB_Mini
            {
                get
                {
                    return GetImage("Channels.PMB_Mini");
                }
            }

            /// <summary>
            /// Pressure sensor image.
            /// </summary>
            public static Image PressureSensor
            {
                get
                {
                    return GetImage("Channels.PressureSensor");
                }
            }

            /// <summary>
            /// ET reads the TM key. ETA and ETB below read TMA and TMB.
            /// </summary>
            public static Image ET
            {
                get
                {
                    return GetImage("Channels.TM");
                }
            }

            /// <summary>
            /// ETA image, from the TMA key.
            /// </summary>
            public static Image ETA
            {
                get
                {
                    return GetImage("Channels.TMA");
                }
            }

            /// <summary>
            /// Active ETA image, from the TMA_Active key.
            /// </summary>
            public static Image ETA_Active
            {
                get
                {
                    return GetImage("Channels.TMA_Active");
                }
            }

            /// <summary>
            /// Mini ETA image, from the TMA_Mini key.
            /// </summary>
            public static Image ETA_Mini
            {
                get
                {
                    return GetImage("Channels.TMA_Mini");
                }
            }

            /// <summary>
            /// ETB image, from the TMB key.
            /// </summary>
            public static Image ETB
            {
                get
                {
                    return GetImage("Channels.TMB");
                }
            }

            /// <summary>
            /// Active ETB image, from the TMB_Active key.
            /// </summary>
            public static Image ETB_Active
            {
                get
                {
                    return GetImage("Channels.TMB_Active");
                }
            }

            /// <summary>
            /// Mini ETB image, from the TMB_Mini key.
            /// </summary>
            public static Image ETB_Mini
            {
                get
                {
                    return GetImage("Channels.TMB_Mini");
                }
            }

            /// <summary>
            /// Touch screen image.
            /// </summary>
            public static Image TouchScreen
            {
                get
                {
                    return GetImage("Channels.TouchScreen");
                }
            }

            /// <summary>
            /// PA channel image, with its active form.
            /// </summary>
            public static Image PA
            {
                get
                {
                    return GetImage("Channels.Ch_PA");
                }
            }

            /// <summary>
            /// Active PA channel image.
            /// </summary>
            public static Image PA_Active
            {
                get
                {
                    return GetImage("Channels.Ch_PA_Active");
                }
            }

            /// <summary>
            /// The Middle subgroup has only active images, keyed Ch_ plus name plus _Middle_Active.
            /// </summary>
            public static Image IPMH_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_IPMH_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active IPML image.
            /// </summary>
            public static Image IPML_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_IPML_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active EPA image.
            /// </summary>
            public static Image EPA_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_EPA_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active EPB image.
            /// </summary>
            public static Image EPB_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_EPB_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active mAIn image.
            /// </summary>
            public static Image mAIn_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_mAIn_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active VIn image.
            /// </summary>
            public static Image VIn_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_VIn_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active mVIn image.
            /// </summary>
            public static Image mVIn_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_mVIn_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active Switch image, the counterpart of SW at this size.
            /// </summary>
            public static Image Switch_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_Switch_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active Hart image.
            /// </summary>
            public static Image Hart_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_Hart_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active PA image.
            /// </summary>
            public static Image PA_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_PA_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active mAOut image.
            /// </summary>
            public static Image mAOut_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_mAOut_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active VOut image.
            /// </summary>
            public static Image VOut_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_VOut_Middle_Active");
                }
            }

            /// <summary>
            /// Middle active Power image, read from Ch_Power, while the plain set uses VPower.
            /// </summary>
            public static Image Power_Middle_Active
            {
                get
                {
                    return GetImage("Channels.Middle.Ch_Power_Middle_Active");
                }
            }

            /// <summary>
            /// The Large subgroup starts with active images keyed _Large_Active, then four
            /// non-active ones.
            /// </summary>
            public static Image IPMH_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_IPMH_Large_Active");
                }
            }

            /// <summary>
            /// Large active IPML image.
            /// </summary>
            public static Image IPML_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_IPML_Large_Active");
                }
            }

            /// <summary>
            /// Large active EPA image.
            /// </summary>
            public static Image EPA_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_EPA_Large_Active");
                }
            }

            /// <summary>
            /// Large active EPB image.
            /// </summary>
            public static Image EPB_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_EPB_Large_Active");
                }
            }

            /// <summary>
            /// Large active mAIn image.
            /// </summary>
            public static Image mAIn_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_mAIn_Large_Active");
                }
            }

            /// <summary>
            /// Large active VIn image.
            /// </summary>
            public static Image VIn_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_VIn_Large_Active");
                }
            }

            /// <summary>
            /// Large active mVIn image.
            /// </summary>
            public static Image mVIn_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_mVIn_Large_Active");
                }
            }

            /// <summary>
            /// Large active Switch image.
            /// </summary>
            public static Image Switch_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_Switch_Large_Active");
                }
            }

            /// <summary>
            /// Large active Hart image.
            /// </summary>
            public static Image Hart_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_Hart_Large_Active");
                }
            }

            /// <summary>
            /// Large active PA image.
            /// </summary>
            public static Image PA_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_PA_Large_Active");
                }
            }

            /// <summary>
            /// Large active mAOut image.
            /// </summary>
            public static Image mAOut_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_mAOut_Large_Active");
                }
            }

            /// <summary>
            /// Large active VOut image.
            /// </summary>
            public static Image VOut_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_VOut_Large_Active");
                }
            }

            /// <summary>
            /// Large active Power image.
            /// </summary>
            public static Image Power_Large_Active
            {
                get
                {
                    return GetImage("Channels.Large.Ch_Power_Large_Active");
                }
            }

            /// <summary>
            /// Large mAIn image with no active suffix, paired with mAIn_Large_White.
            /// </summary>
            public static Image mAIn_Large
            {
                get
                {
                    return GetImage("Channels.Large.Ch_mAIn_Large");
                }
            }

            /// <summary>
            /// Large pressure image, paired with Pressure_Large_White.
            /// </summary>
            public static Image Pressure_Large
            {
                get
                {
                    return GetImage("Channels.Large.Ch_Pressure_Large");
                }
            }

            /// <summary>
            /// White variant of the large mAIn image.
            /// </summary>
            public static Image mAIn_Large_White
            {
                get
                {
                    return GetImage("Channels.Large.Ch_mAIn_Large_White");
                }
            }

            /// <summary>
            /// White variant of the large pressure image.
            /// </summary>
            public static Image Pressure_Large_White
            {
                get
                {
                    return GetImage("Channels.Large.Ch_Pressure_Large_White");
                }
            }
        }
    }
}
