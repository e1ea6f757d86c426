/*
 * Downloads an item's first preview file and shows it. The constructor starts the download at once
 * by queuing an EHandleFileDownload command with a completion listener. When the download
 * finishes, the listener picks a MIME type and moves display to a thread-pool thread. Images are
 * drawn inside a device frame in a PreviewDlg. Other files are opened with the shell, and when
 * that fails the preview's http or https address is opened instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Web;

using Common;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes;
using Aldavo.Common;
using Aldavo.Common.Queueing;

namespace JalroTor
{
    /**
     * Class is used to create and show preview screenshot.
     */
    class PreviewCreator
    {
        /// <summary>
        /// Screen position and size of the content area used with the default preview bitmap, when
        /// the device archive cannot supply its own coordinates.
        /// </summary>
        private const int m_previewX = 10;
        private const int m_previewY = 35;
        private const int m_previewWidth = 240;
        private const int m_previewHeight = 318;

        private CatalogNode m_catalogNode = null;
        private PreviewDlg m_previewDlg = null;
        private MainForm m_parent = null;        

        public PreviewDlg PreviewDlg
        {
            get
            {
                return m_previewDlg;
            }
            set
            {
                m_previewDlg = value;
            }
        }

        public CatalogNode CatalogNode
        {
            get
            {
                return m_catalogNode;
            }
            set
            {
                m_catalogNode = value;
            }
        }        

        /**
         * contructor
         */
        public PreviewCreator(CatalogNode node, MainForm parent)
        {
            this.m_catalogNode = node;
            this.m_parent = parent;
            // Construction triggers the download, so CatalogNode must already refer to a node
            // whose entity can be read.
            this.StartDownload();
        }

        /*
        * Starts requesting download for preview from the server 
        */
        public AldavoError StartDownload()
        {
            AldavoError error = AldavoError.ENoError;

            DataEntity entity = m_catalogNode.GetEntity();

            // if there haven't been error before and preview paths are there...
            if(entity.Preview != null && 0 < entity.Preview.Count)
            {
                // start filedownload
                String urlEncoded = HttpUtility.UrlEncode(entity.Preview["0"].UriAddress);
                
                LocalizationProvider lang = this.m_parent.Lang;
                FileDownload download = new FileDownload(entity.Preview["0"].UriAddress,
                                                         urlEncoded,
                                                         this.m_parent.EngineInstance,
                                                         this.m_parent.Settings,
                                                         Folders.GetTempFolder(this.m_parent.Settings)+System.IO.Path.DirectorySeparatorChar);
                                                     
                download.DontResolveFileName = true; 

                download.ExtensionRequired = true;  

                // The listener must be registered before the command is queued, so the completion
                // of this download cannot be missed.
                download.AddProgressCompletedListener(new ProgressCompletedHandler(download_DownloadCompletedEvent));
                download.Name = String.Format(lang.GetString("DownloadsPanel.PreviewOf"), entity.Name);
                // The entity rides along as UserData, so the completion handler can read its
                // preview type without a CatalogNode.
                download.UserData = entity;
                
                CommandItem cmdItem = new CommandItem(ECommandNumber.EHandleFileDownload);
                cmdItem.Object = download;
                this.m_parent.EnqueueCommand(cmdItem);
            }

            return error;
        }

        /**
        * Called when the download has been completed from filedownload
        */
        private void download_DownloadCompletedEvent(object sender, uint status, string fileName)
        {
            // Any status other than EFinished goes to DownloadFailed and returns before the
            // listener is removed below.
            if( ((uint)EFileDownloadStatus.EFinished) != status)
            {             
                this.DownloadFailed(status);
                return;
            }
            
            FileDownload download = (FileDownload)sender;
            download.RemoveProgressCompletedListener(
                    new ProgressCompletedHandler(download_DownloadCompletedEvent));
            
            // Nothing is shown for a slave download; only a download that is not a slave goes on
            // to display the preview.
            if (download.IsSlave)
            {
                return;
            }
                    
            DataEntity entity = (DataEntity) download.UserData;
	        // The type comes from the preview entry, then its Mime when the type is empty, and
	        // finally from the download's reported ContentType.
	        string type = entity.Preview["0"].Type;
	        if (type.Equals(string.Empty))
	        {
                type = ((Aldavo.Common.DataTypes.Preminet20.Uri)entity.Preview["0"]).Mime;
	        }

	        if (type.Equals(string.Empty))
	        {
                type = download.ContentType;
	        }
        
            object[] parameters = new object[] { fileName, type };
            // The file name and type travel as an object array because WaitCallback takes a single
            // state argument; ShowPreview unpacks them in this order.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ShowPreview), parameters);
        }


        /**
        * Called when preview download failes
        */
        private void DownloadFailed(uint status)
        {            
            LocalizationProvider lang = m_parent.Lang;
                                
            // Only client and network errors show a message; any other failure status passes
            // silently.
            if (((uint)EFileDownloadStatus.EClientError) == status)
            {
                new MessageDlg(this.m_parent, lang.GetString("ErrorMsg.Failed.Download")).ShowDialog();
                
            }
            else if (((uint)EFileDownloadStatus.ENetworkError) == status)
            {
                new MessageDlg(this.m_parent, lang.GetString("ErrorMsg.InternetConnection")).ShowDialog();
                
            }
        }

        private void OnDownloadCompleted(object sender, EDownloadStatus status, string fileName)
        {
        }

        /**
        * Shows downloaded preview screenshot in MainForm
        */
        public void ShowPreview(object stateInfo)
        {

            // The array must hold the file path at index 0 and the MIME type at index 1, as
            // download_DownloadCompletedEvent packs it.
            object[] parameters = stateInfo as object[];
            String destinatoonFilePath = (String)parameters[0];
            String mimeType = (string)parameters[1];

            
            FileContentHandler ch = new FileContentHandler();
            ch.SetFilename(destinatoonFilePath);
            ch.SetMimeType(mimeType);    
            ch.SetDirection(EFileTransferDirection.EFileTransferDirectionDownload);
            
            CatalogNode node = CatalogNode;

            // The file is parsed with its name, MIME type and download direction set, so that
            // ContentType can classify it.
            ch.ParseContent();
            try
            {
                switch (ch.ContentType())
                {
                    // Both image kinds open the framed preview dialog; every other type is handed
                    // to the shell, which opens the file with its associated program.
                    case EContentType.EContentTypeImage:
                    case EContentType.EContentTypeAbstractImage:
                        {
                            ShowDialog(destinatoonFilePath);
                        }
                        break;

                    default:
                        {
                            System.Diagnostics.Process.Start(destinatoonFilePath);
                        }
                        break;
                }
            }
            catch
            {
                try
                {
                    // The fallback reads the entity again from the current CatalogNode rather than
                    // from the download's UserData.
                    DataEntity entity = node.GetEntity();
                    System.Uri previewUri = new System.Uri(entity.Preview["0"].UriAddress);
                    // Only http and https addresses are passed to the shell; any other scheme
                    // throws so that control reaches the error dialog below.
                    if (previewUri.Scheme != System.Uri.UriSchemeHttp && previewUri.Scheme != System.Uri.UriSchemeHttps)
                    {
                        throw new InvalidOperationException();
                    }
                    System.Diagnostics.Process.Start(previewUri.AbsoluteUri);
                }
                catch (Exception e)
                {
                    MessageDlg messageDlg = new MessageDlg(m_parent, m_parent.Lang.GetString("ErrorMsg.Preview"));
                    messageDlg.ShowDialog();   
                }
            }
        }

        /// <summary>
        /// Shows the given image file inside the device's preview image
        /// </summary>
        public AldavoError ShowDialog(string fileName)
        {
            AldavoError error = AldavoError.ENoError;

            // A new dialog is created on every call, replacing the one PreviewDlg returned before.
            m_previewDlg = new PreviewDlg(m_parent);            

            Size previewSize = new Size();
            Point previewLocation = new Point();
            Bitmap devicePreviewBitmap = null;
            Bitmap contentBitmap = null;
            try
            {
                SkinLoading.ZipDeviceReader zipDeviceReader = new SkinLoading.ZipDeviceReader();
                string deviceFile = System.IO.Path.Combine(Folders.GetDevicesFolder(), m_parent.ActiveDevice.DeviceModel + "_device.zip");
                // OpenArchive returning 0 means the device archive opened, and only then is its
                // own preview image tried.
                bool useDefault = (0 == zipDeviceReader.OpenArchive(deviceFile, null));
                if(useDefault)
                {
                    // use the device's preview image
                    try
                    {
                        devicePreviewBitmap = zipDeviceReader.GetPreviewImage();
                        Dictionary<string, int> device_preview_coord = zipDeviceReader.PreviewCoordinates;
                        // A missing coordinate key throws, which the catch turns into the
                        // default-image fallback.
                        previewLocation.X = device_preview_coord["left"];
                        previewLocation.Y = device_preview_coord["top"];
                        previewSize.Width = device_preview_coord["width"];
                        previewSize.Height = device_preview_coord["height"];
                    }
                    catch(Exception)
                    {
                        // exception occurred, so "fallback"
                        useDefault = false;
                    }
                    finally
                    {
                        // The archive is closed whether or not reading its image and coordinates
                        // succeeded.
                        zipDeviceReader.CloseArchive();
                    }
                }

                if(!useDefault)
                {
                    // device was not found, or another kind of errors , so use the default image of the device
                    devicePreviewBitmap = m_parent.SkinLoader.GetBitmap("default_preview");
                    previewLocation.X = m_previewX;                    
                    previewLocation.Y = m_previewY;
                    previewSize.Width = m_previewWidth;
                    previewSize.Height = m_previewHeight;
                }
                
                contentBitmap = (Bitmap)Bitmap.FromFile(fileName);                        

                // ************** content layout *************
                m_previewDlg.ContentPreviewPanel.Size = previewSize;
                m_previewDlg.ContentPreviewPanel.Location = previewLocation;
                m_previewDlg.ContentPreviewPanel.ContentImage.SkinOptions.Image = contentBitmap;
                // The content is centred in the preview area; for example, a 176 pixel wide image
                // in the 240 pixel area gives x = 120 - 88 = 32.
                int x = previewSize.Width / 2 - contentBitmap.Width / 2;
                int y = previewSize.Height / 2 - contentBitmap.Height / 2;
                // Content larger than the area gives a negative offset, for example 120 - 150 =
                // -30, which is clamped to 0 so the image starts at the area's edge.
                if (x < 0)
                {
                    x = 0;
                }

                if (y < 0)
                {
                    y = 0;
                }

                m_previewDlg.ContentPreviewPanel.SetLocation(x, y);                

                // ************** device layout *************
                m_previewDlg.DevicePreviewPanel.Size = new Size(devicePreviewBitmap.Width, devicePreviewBitmap.Height);
                m_previewDlg.DevicePreviewPanel.DeviceImage.SkinOptions.Image = devicePreviewBitmap;

                // ************** preview dialog layout **************
                m_previewDlg.Width = m_previewDlg.DevicePreviewPanel.Width;
                m_previewDlg.Height = m_previewDlg.DevicePreviewPanel.Height;
                m_previewDlg.ShowDialog();
            }
            catch (Exception)
            {
                // Any failure while loading bitmaps or laying out the dialog is reported as
                // EUnspecified, with a general error message shown to the user.
                error = AldavoError.EUnspecified;

                LocalizationProvider lang = m_parent.Lang;

                MessageDlg messageDlg  = new MessageDlg(m_parent, 
                                         lang.GetString("ErrorMsg.Failed.General"));

                if(messageDlg != null)
                {
                    messageDlg.ShowDialog();
                }
            }

            return error;
        }
    }
}
