/*
 * Shows notification messages from the command queue in a panel docked at the bottom of the main
 * form. Initialize adds a header and a NotificationsListView, then subscribes to MainForm's UI
 * command event. Each EUpdateNotifications command is sent to the list when its forum flags ask
 * for it. The same message may also open a confirmation or message dialog, and when the user
 * answers OK its attached commands are queued again through MainForm. Recalculate places the panel
 * to the right of the navigation panel and above the status panel.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Common;

using Aldavo;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using JalroTor;

namespace JalroTor
{
    public class NotificationsPanel : SkinPanel
    {
        private NotificationsListView m_notificationsListView = null;
        /// <summary>
        /// The owning MainForm, used as the fallback source of the behind bitmap.
        /// </summary>
        private MainForm g_parent;

        public NotificationsPanel(MainForm parent)
            : base(parent)
        {
            // ResizeRedraw makes the gradient repaint across the new size whenever Recalculate
            // resizes the panel.
            this.AutoScroll = false;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.Name = "NotificationsPanel";
            BorderStyle = BorderStyle.Fixed3D;
            this.g_parent = parent;


            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            SkinOptions.EnableGradient("COLOR10000", "COLOR10001");
            SkinOptions.GradientType = GradientType.ELinearTwoColors;
        }

        /// <summary>
        /// returns localized string, if requested or
        /// message string, if localization was not requested
        /// </summary>
        /// <param name="msg">notification message</param>
        /// <returns>translated string</returns>
        public string GetLocalizedString(NotificationMessage msg)
        {
            // When localization is not requested, Description is the text itself; otherwise it is
            // a key into the language table.
            if (!msg.RequestLocalizedString)
            {
                return msg.Description;
            }

            string retString = string.Empty;
            // The looked-up string acts as a format pattern; for example, a pattern with a {0}
            // slot and one argument gets that argument inserted by String.Format.
            retString = this.m_skinOptions.MainForm.Lang.GetString(msg.Description);
            if (msg.ArgumentsForLocalizedMessage != null)
            {
                retString = String.Format(retString, msg.ArgumentsForLocalizedMessage);
            }

            return retString;
        }

        /**
        * Initializes NotificationsPanel subpanel and
        * its components
        */
        public override AldavoError Initialize()
        {
            AldavoError error = AldavoError.ENoError;
            
            // The height is first grown by the top marginal and then overwritten with 19 pixels,
            // so the header ends up 19 pixels tall.
            SkinTextPanel header = new SkinTextPanel(this, "Notifications", 10);
            header.UsedFont = new System.Drawing.Font("Nokia Sans", 10, FontStyle.Bold);
            header.Height += header.SkinOptions.TopMarginal;
            header.Width += header.SkinOptions.LeftMarginal;
            header.Height = 19;
            // Notifications header text
            header.Text = m_skinOptions.MainForm.Lang.GetString("NotificationsPanel.Header");
            header.SkinOptions.SetTransparent(true);
            header.SkinOptions.SetSaveBehind(false);
            header.SkinOptions.SetMarginals(3, 3, 0, 0);
            this.Controls.Add(header);
            

            // The header height is stored in the panel's skin options as HeaderHeight.
            m_skinOptions.HeaderHeight = header.Height;

            // The list view is added after the header and gets the same marginals as the header.
            m_notificationsListView = new NotificationsListView(this);
            m_notificationsListView.SkinOptions.SetMarginals(3, 3, 0, 0);
            this.Controls.Add(m_notificationsListView);

            // subscribe to command received event, to be notified when content monitor sends
            // notification message
            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);

            // Initialize must run before notifications arrive, because AddNotification uses the
            // list view created here.
            return error;
        }

        /**
        * Recalculates layout of NotificationsPanel subpanel
        */
        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.ENoError;
            MainForm mainForm = this.GetMainForm();
            
            // Position and size come from the main form's client area; the top margin read here is
            // not used in the layout.
            int navigationPanelWidth = mainForm.NavigationPanel.Width;
            int topMargin = mainForm.GetSkinMenuHeight();
            int bottomMargin = 0;
            if (mainForm.StatusPanel.Visible)
            {
                bottomMargin = mainForm.StatusPanel.Height;
            }

            // ClientRectangle starts at the origin, so x equals the navigation panel width; the
            // panel's left edge meets the navigation panel's right edge.
            int x = this.ClientRectangle.Location.X + navigationPanelWidth;
            // For example, with an 800 by 600 client area, a 200 pixel navigation panel and a
            // visible 20 pixel status panel, y is 480, width is 300 and height is 100.
            int y = mainForm.ClientRectangle.Bottom - bottomMargin - 100;
            int width = (int)(mainForm.ClientRectangle.Width-navigationPanelWidth) / 2;
            // Substituting y gives Height minus (Bottom minus bottomMargin minus 100) minus
            // bottomMargin, so for a client area starting at zero the panel is 100 pixels tall
            // whatever the window size.
            int height = mainForm.ClientRectangle.Height-y-bottomMargin;
            this.Location = new Point(x, y);
            this.Width = width;
            this.Height = height;

            if (m_notificationsListView != null)
            {
                // The list view is recalculated after the panel's own size is set, and it is
                // skipped when Recalculate runs before Initialize has created it.
                m_notificationsListView.Recalculate();
            }

            return error;
        }


        /// <summary>
        /// Obtains panel's behind image
        /// </summary>
        /// <returns></returns>
        public override Bitmap GetBehind()
        {
            // The panel's own background image is preferred; the main form's behind bitmap is only
            // the fallback.
            if(this.BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }
            
            return g_parent.GetBehind();
        }

        /// <summary>
        /// Obtains panel's parent behind image
        /// </summary>
        /// <returns></returns>
        public override Bitmap GetParentBehind()
        {
            return g_parent.GetBehind();
        }

        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            // Only EUpdateNotifications commands are handled; every other command on the shared
            // event is ignored.
            switch (cmdItem.CommandNumber)
            {                
                case ECommandNumber.EUpdateNotifications:
                    {
                        AddNotification(cmdItem);
                        break;
                    }

                default:
                    break;
            }
        }

        private void AddNotification(CommandItem cmdItem)
        {
            // notification message from content monitor
            NotificationMessage msg = (NotificationMessage)cmdItem.Object;


            // The list flag is tested on its own, so a message can go to the list and also open a
            // dialog.
            bool addNotification = ((msg.NotificationForum &
                    NotificationForum.ENotificationsList) > 0);
            if (addNotification)
            {
                m_notificationsListView.AddNotification(cmdItem);
            }

            // resolve notification status bits
            NotificationForum forum = msg.NotificationForum & (NotificationForum.EConfirmationDlg |
                                                               NotificationForum.EErrorMessageBox |
                                                               NotificationForum.EMessageDlg);

            // After masking, a case matches only when exactly one dialog flag is set; a message
            // carrying two or more dialog flags matches no case and opens no dialog.
            switch (forum)
            {
                case NotificationForum.EConfirmationDlg:    // confirmation dialog
                    {
                        ConfirmationDlg dlg =
                            new ConfirmationDlg(this.m_skinOptions.MainForm, this.GetLocalizedString(msg), "Nokia Download!");

                        DialogResult result = dlg.ShowDialog();
                        // The command's sender learns whether the user confirmed (true only for
                        // OK) before any follow-up command is queued.
                        cmdItem.FireCommandExecutedEvent(DialogResult.OK == result);
                        if (DialogResult.OK == result)
                        {
                            // straight forward situation when confirmation to do something
                            // was given
                            if (msg.CommandItem != null)
                            {
                                // The message's own command is queued first, then a CommandItem
                                // held in its Object2, so the follow-up is queued second.
                                m_skinOptions.MainForm.EnqueueCommand(msg.CommandItem);
                            }

                            // if there is command in the second object -> enqueue that as well
                            if (msg.CommandItem != null &&
                                msg.CommandItem.Object2 != null &&
                                msg.CommandItem.Object2 is CommandItem)
                            {
                                m_skinOptions.MainForm.EnqueueCommand((CommandItem)msg.CommandItem.Object2);
                            }
                        }
                        
                        break;
                    }

                case NotificationForum.EErrorMessageBox:    // message box containing error report
                    {
                        
                        MessageDlg messageDlg =
                            new MessageDlg(this.m_skinOptions.MainForm, 
                                this.GetLocalizedString(msg), "Nokia Download!");
                        // The error box only informs the user; its result is ignored and nothing
                        // is queued.
                        messageDlg.ShowDialog();
                        
                        break;
                    }

                case NotificationForum.EMessageDlg:         // message dialog
                    {
                        MessageDlg messageDlg =
                            new MessageDlg(this.m_skinOptions.MainForm,
                                this.GetLocalizedString(msg), "Nokia Download!");
                        // Unlike the confirmation case, no executed event is fired here; only an
                        // OK result queues the attached command and its Object2 follow-up.
                        if (DialogResult.OK == messageDlg.ShowDialog())
                        {
                            // no matter what was clicked
                            // just enqueue commands if needed
                            if (msg.CommandItem != null)
                            {
                                m_skinOptions.MainForm.EnqueueCommand(msg.CommandItem);
                            }

                            // if there is command in the second object -> enqueue that as well
                            if (msg.CommandItem != null &&
                                msg.CommandItem.Object2 != null &&
                                msg.CommandItem.Object2 is CommandItem)
                            {
                                m_skinOptions.MainForm.EnqueueCommand((CommandItem)msg.CommandItem.Object2);
                            }
                        }

                        break;
                    }

                // NotificationForum.ENotificationsList is not expected when
                // EUpdateNotifications command is received -> silently discard
                case NotificationForum.ENotificationsList:  // notification list
                // Both ENotificationsList and any combined or empty flag value end here without
                // showing a dialog.
                default:
                    break;
            }
        }
    }
}
