using System;
using System.Collections.Generic;

using Common;
using Common.DataTypes;
using CookieSync = Common.DataTypes.CookieSync;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common;

namespace JalroTor
{
	internal class NotificationHandler
	{
		#region Member variables

		private Aldavo.Common.DataTypes.Configuration10.PCClientConfiguration m_ClientConf;
		private MainForm m_mainForm;

		#endregion // Member variables
		
		#region Constructor

		public NotificationHandler(MainForm parent)
		{
			m_mainForm = parent;
		}
		
		#endregion // Constructor
		
		#region Destructor

		~NotificationHandler()
		{
			m_mainForm = null;
		}

		#endregion // Destructor
		
		#region Methods

		public void HandleEvent(CommandItem item)
		{
			m_mainForm.FireUICommandReceivedEvent(item);
			try
			{
				if (item.ErrorCode == AldavoError.ALDAVO_SUCCESS)
				{
					HandleSuccessfulEvent(item);
				}
				else
				{
					HandleFailedEvent(item);
				}
			}
			catch(Exception e)
			{
#if DEBUG
				uint processId = NativeMethods.GetCurrentThreadId();
				Debug.PrintMessage("NotificationHandler.HandleEvent() - Error: " + e.Message + " Stack Trace: " + e.StackTrace + " | thread ID=" + processId);
#endif
				item.ErrorCode = AldavoError.ALDAVO_FAIL;
			}
		}
	
		#region Private Successful Methods

		private void HandleSuccessfulEvent(CommandItem item)
		{
			try
			{
				switch (item.CommandNumber)
				{
					case ECommandNumber.EDeviceConnectionEvent:
					{
						m_mainForm.EnqueueCommand(new CommandItem(ECommandNumber.EGetUserCatalogs));
						SendNotification("All created 2");
					}
						break;

					case ECommandNumber.EGetCatalogs:
					{
						m_mainForm.SetOnlineStatus(true);
						Aldavo.Common.DataTypes.Configuration10.ConfigurationResponse cr = (Aldavo.Common.DataTypes.Configuration10.ConfigurationResponse)item.Object;
						m_ClientConf = cr.ClientConfiguration.PCClientConfiguration;
						if (m_ClientConf != null)
							UpdateMyNokiaBrowsers(CookieSync.ETargetBrowser.eBoth);

						SendNotification("Catalogs received from the CDB");
					}
					break;

					case ECommandNumber.EApplicationExit:
						{
							m_mainForm.IsClosing = true;
							m_mainForm.Close();
						}
						break;

					case ECommandNumber.EMemoryStatusReceived:
						{
							MemoryStatusReceived((List<MemoryStatus>)item.Object);
						}
						break;

					case ECommandNumber.EFileProgressStatus:
					case ECommandNumber.EUploadFilesToDevice:
						FileProgressMonitorReceived(item);
						break;

					case ECommandNumber.EPaymentMethodsReceived:
						{
							Dictionary<String, IPaymentMethods> paymentMethods = item.Object as Dictionary<String, IPaymentMethods>;
							PaymentMethodsReceived(paymentMethods);
						}
						break;
					case ECommandNumber.EPurchaseSyncReceived:
						{
							PurchaseSyncReceived((Dictionary<Aldavo.Common.DataTypes.PurchaseSync.EContentFilter, List<Aldavo.Common.DataTypes.PurchaseSync.HistoryData>>)item.Object);
						}
						break;
					case ECommandNumber.EPurchaseHistoryItemUpdated:
						{
							PurchaseHistoryItemUpdated((Aldavo.Common.DataTypes.PurchaseSync.HistoryData)item.Object);
						}
						break;
					case ECommandNumber.EBrowserCookieChanged:
						{
							CookieSync.ETargetBrowser eTarget = (CookieSync.ETargetBrowser)item.Object;
							if (m_ClientConf != null)
								UpdateMyNokiaBrowsers(eTarget);
						}
						break;
				}
			}
			catch (Exception e)
			{
#if DEBUG
				uint processId = NativeMethods.GetCurrentThreadId();
				Debug.PrintMessage("NotificationHandler.HandleSuccessfulEvent() - Error: " + e.Message + " Stack Trace: " + e.StackTrace + " | thread ID=" + processId);
#endif
			}
		}
		
		private void HandleFailedEvent(CommandItem item)
		{
			LocalizationProvider lang = m_mainForm.Lang;
			switch(item.CommandNumber)
			{
				case ECommandNumber.EGetActiveDevice:
				{
					ActiveDeviceReceivedFailed();
					SendNotification("Failed to receive active device", NotificationMessageType.Error);
				}
				break;

				case ECommandNumber.EGetCatalogs:
				{
					SendNotification("Failed to get catalogs"+item.ErrorCode.ToString()+" "+item.ErrorMsg, NotificationMessageType.Error);
					m_mainForm.SetOnlineStatus(false);
				}
				break;
				
				case ECommandNumber.EUploadFilesToDevice:
				{
					if (item.Object != null)
						SendNotification(item.Object.ToString(), NotificationMessageType.Error, "Failed to transfer file");
					else
						SendNotification("Failed to transfer file", NotificationMessageType.Error);
				}
				break;

				case ECommandNumber.EDeleteFilesFromDevice:
				{
					if (item.Object != null)
						SendNotification(item.Object.ToString(), NotificationMessageType.Error, "Failed to delete file");
					else
						SendNotification("Failed to delete file", NotificationMessageType.Error);
				}
				break;

				case ECommandNumber.ESetAsWallpaper:
				{
					if (item.Object != null)
						SendNotification(item.Object.ToString(), NotificationMessageType.Error, "Failed to set as wallpaper");
					else
						SendNotification("Failed to set as wallpaper", NotificationMessageType.Error);
				}
				break;
				
				case ECommandNumber.ESetAsRingingTone:
				{
					if (item.Object != null)
						SendNotification(item.Object.ToString(), NotificationMessageType.Error, "Failed to set as ringtone");
					else
						SendNotification("Failed to set as ringtone", NotificationMessageType.Error);
				}
				break;
				
				case ECommandNumber.ESetAsTheme:
				{
					if (item.Object != null)
						SendNotification(item.Object.ToString(), NotificationMessageType.Error, "Failed to set as theme");
					else
						SendNotification("Failed to set as theme", NotificationMessageType.Error);
				}
				break;
				
				case ECommandNumber.EUninstallApplication:
				{
					List<ApplicationInfo> apps = (List<ApplicationInfo>)item.Object;
					if (apps != null)
					{
						foreach (ApplicationInfo ai in apps)
						{
							if (!ai.Uninstalled)
								SendNotification(ai.Name, NotificationMessageType.Error, "Failed to uninstall application");
						}
					}
					else
						SendNotification("Failed to uninstall application", NotificationMessageType.Error);
				}
				break;
				
				case ECommandNumber.ERefreshDevice:
				{
					SendNotification("Failed to get device file listing", NotificationMessageType.Error);
				}
				break;

				case ECommandNumber.EGetDeviceConnectionStatus:
					{
						if (item.ErrorCode == AldavoError.ALDAVO_DELL_104)
						{
							SendNotification("Device not connected",NotificationMessageType.Error); 
						}
						else
						{
							SendNotification("Device not catalogs compatible",NotificationMessageType.Error);
						}
						
					}
					break;

				case ECommandNumber.EGetDeviceApplicationsInfo:
				{
					SendNotification("Failed to get device applications list", NotificationMessageType.Error);
				}
				break;

				case ECommandNumber.ERemoveDevice:
				{
					if (item.Object != null)
						SendNotification(((IDevice)item.Object).FriendlyName, NotificationMessageType.Error, "Failed to remove device");		
					else
						SendNotification("Failed to remove device", NotificationMessageType.Error);
				}
				break;
			}
		}
		
		#endregion // Private Successful Methods

		#region Private Failure Methods

		private AldavoError ActiveDeviceReceivedFailed()
		{
			AldavoError errorCode = AldavoError.ALDAVO_SUCCESS;
			DeviceListComboBox ddlDeviceList = m_mainForm.DevicePanel.DeviceList;
			if (ddlDeviceList.Items.Count > 0)
			{
				ddlDeviceList.SelectedIndex = 0;
				
			}
			else
			{
				m_mainForm.DevicePanel.StartGCWizard();
				ddlDeviceList.Text = "";
				m_mainForm.DevicePanel.SetDeviceImageVisible(null, true, false);
			}

			return errorCode;
		}
		
		#endregion // Private Failure Methods

		#region Private Successful Methods

		private void FireProgressMonitorEvent(IProgressMonitor ipm)
		{
			m_mainForm.FireDownloadEvent(ipm);			
		}
		
		private void FileProgressMonitorReceived(CommandItem item)
		{
			if (item.Processed)
				return;
			
			if (item.Object is List<BaseFileTransferInfo>)
			{
				List<BaseFileTransferInfo> fileTransferInfoList = (List<BaseFileTransferInfo>)item.Object;
				foreach (FileTransferInfo fileTransferInfo in fileTransferInfoList)
				{
					FireProgressMonitorEvent(fileTransferInfo);
				}
			}
			else
			{
				FireProgressMonitorEvent((IProgressMonitor)item.Object);
			}
		}

		private AldavoError PaymentMethodsReceived(Dictionary<String , IPaymentMethods > paymentMethods)
		{
			AldavoError errorCode = AldavoError.ALDAVO_SUCCESS;
			
			try
			{
				if (m_mainForm.m_homePanel.Visible)
					m_mainForm.HomePanel.CatalogsPurchaseSubPanel.PaymentMethodsReceived(paymentMethods);
				else
					m_mainForm.CatalogsPanel.CatalogsPurchaseSubPanel.PaymentMethodsReceived(paymentMethods);
			}
			catch (Exception e)
			{
#if DEBUG
				uint processId = NativeMethods.GetCurrentThreadId();
				Debug.PrintMessage("NotificationHandler.PaymentMethodsReceived() - Error: " + e.Message + " Stack Trace: " + e.StackTrace + " | thread ID=" + processId);
#endif
			}
			
			return errorCode;
		}
		
	
		private AldavoError MemoryStatusReceived(List<MemoryStatus> memoryStatus)
		{
			AldavoError errorCode = AldavoError.ALDAVO_SUCCESS;
			m_mainForm.DevicePanel.SetMemoryStatuses(memoryStatus);
			return errorCode;
		}
		private void UpdateMyNokiaBrowsers(CookieSync.ETargetBrowser eTarget)
		{
			this.m_mainForm.Settings.Delay = true;
			string updatedurl;
			if (eTarget == CookieSync.ETargetBrowser.eDownloads   || eTarget == CookieSync.ETargetBrowser.eBoth  )
					if (m_ClientConf.PCClientConfigurations.TryGetValue("myNokiaLandingView", out updatedurl)) 
					{
							this.m_mainForm.Settings.MyNokia = updatedurl;
							this.m_mainForm.MyNokiaPanel.NavigateToMYNokia();	
					}
			if (eTarget == CookieSync.ETargetBrowser.eDownloadsMiniView || eTarget == CookieSync.ETargetBrowser.eBoth )
					if (m_ClientConf.PCClientConfigurations.TryGetValue("myNokiaMainView", out updatedurl)) 
					{
							this.m_mainForm.Settings.MyNokiaMiniview = updatedurl;
							this.m_mainForm.HomePanel.Navigate(updatedurl);
					}
			this.m_mainForm.Settings.Delay = false;
		}
		private void PurchaseSyncReceived(Dictionary<Aldavo.Common.DataTypes.PurchaseSync.EContentFilter, List<Aldavo.Common.DataTypes.PurchaseSync.HistoryData>> historyData)
		{
			m_mainForm.MyDownloadsPanel.MyDownloadsSubPanel.UpdateLists(historyData);
		}

		private void PurchaseHistoryItemUpdated(Aldavo.Common.DataTypes.PurchaseSync.HistoryData  historyData)
		{
			m_mainForm.MyDownloadsPanel.MyDownloadsSubPanel.PurchaseHistoryItemUpdated(historyData);
		}
		#endregion // Private Successful Methods

		#region SendNotification Wrapper methods
		
		private void SendNotification(String description)
		{
			SendNotification(description,NotificationMessageType.Information,"",null);
		}
		
		private void SendNotification(String description, NotificationMessageType type)
		{
			SendNotification(description,type,"",null);
		}
		
		private void SendNotification(String description, NotificationMessageType type, String name)
		{
			SendNotification(description, type, name, null);
		}

		private void SendNotification(String description,
			NotificationMessageType type,String name, CommandItem cmdItem)
		{
			NotificationMessage nm = new NotificationMessage();
			nm.Description = description;
			nm.MessageType = type;
			nm.Name = name;
			nm.CommandItem = cmdItem;
			CommandItem noteItem = new CommandItem(ECommandNumber.ENotifyUser);
			noteItem.Object = nm;
			m_mainForm.EnqueueCommand(noteItem);			
		}
		#endregion // SendNotification Wrapper methods
		#endregion // Methods

		#region Debug output
		private static class NativeMethods
		{
			internal static uint GetCurrentThreadId()
			{
				return (uint)System.Threading.Thread.CurrentThread.ManagedThreadId;
			}
		}

		private static class Debug
		{
			internal static void PrintMessage(string message)
			{
				System.Diagnostics.Debug.WriteLine(message);
			}
		}
		#endregion
	}
}
