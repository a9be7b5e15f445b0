/*
 * Opens the HART communicator from the menu. It first makes sure a HART connection exists,
 * offering a polling dialog when none does. It then polls the stored online device again to
 * confirm it is the same one, and switches the HART service into SDC mode to show its form. A
 * private entry flag blocks re-entry while a run is in progress, and every return path and the
 * catch fall-through reset it. If the identity check fails, the service is reset and polling
 * restarts. If SDC is not ready or an exception occurs, the previous process item is restored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.App.Base;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Resources;
using VALDENOR.UI.HART;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALDENOR.Core.Settings;
using VALDENOR.Core;
using VALDENOR.UI.Components.PopupForms;

namespace VALDENOR.App.HARTCommunicator
{
    public class HARTCommunicatorApp : ApplicationBase
    {
        public override string AppName { get { return StringsManager.GetString("HART_Communicator"); } }
        public override Image AppImage { get { return ImagesManager.Menu.Communicator; } }
        public override Image AppActiveImage { get { return ImagesManager.Menu.CommunicatorActive; } }

        public override void Open()
        {
            var hartService = HartService.Entity;
            // Calls made while the flag is set do nothing, so overlapping menu clicks cannot start
            // a second connection sequence.
            if( !_HartCommunicatorEntryFlag )
            {
                _HartCommunicatorEntryFlag = true;
                try
                {
                    hartService.AsyncWorker.ClearList();
                    if( !hartService.IsHartConnected )
                    {
                        // A connection can only be chosen while the electricity module is enabled
                        // and online; otherwise an error sound plays and the flag is cleared
                        // before returning.
                        if( !VALDENORHost.ElectricEnable || !VALDENOR.Module.Electricity.Electricity.Entity.IsOnline )
                        { Sound.Error(); _HartCommunicatorEntryFlag = false; return; }
                        using( var commSelectForm = new PollingForm() )
                            if( commSelectForm.ShowDialog() != System.Windows.Forms.DialogResult.OK )
                            {
                                // When the polling dialog is cancelled and the measurement channel
                                // is in HART function, reading of HART process info is started
                                // before returning.
                                if( VALDENOR.Module.Electricity.Electricity.Entity.MeasurementChannel.FunctionType == VALDENOR.Module.Base.ChannelFunctionType.Hart )
                                    hartService.StartToReadHartProcessInfo();
                                _HartCommunicatorEntryFlag = false;
                                return;
                            }
                    }
                    if( hartService.HART.OnlineHartDDDevice != null )
                    {
                        // The device is polled again at its stored address, and the result must
                        // match by identifier info, so a different device answering at that
                        // address is rejected like no answer at all.
                        var newDevice = hartService.HART.StartPolling( hartService.HART.OnlineHartDDDevice.PollingAddress );
                        if( newDevice == null || !newDevice.IdentifierInfo.IsEqual( hartService.HART.OnlineHartDDDevice.IdentifierInfo ) )
                        {
                            Sound.Error();
                            GlobalPopupManager.ShowMessagePopup( StringsManager.GetString( "SDC_Device_Reconnect_Message" ), StringsManager.GetString( "SDC_Device_Reconnect_Title" ), MessageBoxButtons.OK, MessageBoxIcon.Information );
                            hartService.HART.OnlineHartDDDevice.ClearParamStatus();
                            hartService.FreshProccessInfo();
                            hartService.StartToPollDevice();
                            hartService.RestartToReadHart();
                            _HartCommunicatorEntryFlag = false;
                            return;
                        }

                        // The current item is saved so that a failed SDC connection or an
                        // exception can put it back.
                        hartService.PreProcessItem = hartService.ProccessItem;
                        hartService.SetProccessItem( HartProcessItem.SDCEnable );
                        // The queue is cleared and background reading paused before ConnectToSDC,
                        // so the SDC connection starts with no pending HART work.
                        hartService.AsyncWorker.ClearList();
                        hartService.PauseToReadHart();
                        hartService.ConnectToSDC();
                        if( hartService.IsSDCReady )
                            hartService.ShowSDCForm();
                        else hartService.SetProccessItem( hartService.PreProcessItem );
                        _HartCommunicatorEntryFlag = false;
                        return;
                    }
                }
                catch( Exception ex )
                {
                    LogHelper.WriteInfo( this.GetType(), string.Format( "OnMenuHartCommunicator got exception {0}", ex.ToString() ) );
                    // If the exception occurred before the item was saved, PreProcessItem still
                    // holds whatever value it had before this call.
                    hartService.SetProccessItem( hartService.PreProcessItem );
                }
                _HartCommunicatorEntryFlag = false;
            }

        }

        /// <summary>
        /// No settings are kept here, so there is nothing to restore for any role.
        /// </summary>
        public override void FactoryRestore(Roles role)
        {
        }

        private bool _HartCommunicatorEntryFlag = false;
    }
}
