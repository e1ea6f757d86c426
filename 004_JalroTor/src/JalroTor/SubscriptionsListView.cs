namespace JalroTor
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using global::Common;
    using Aldavo.Common;
    using Aldavo.Common.DataTypes;
    using Aldavo.Common.DataTypes.Configuration10;
    using Aldavo.Common.DataTypes.Preminet20;
    using Aldavo.Common.DataTypes.PurchaseSync;
    using Aldavo.Common.Queueing;

    /// <summary>
    /// The skin list view.
    /// </summary>
    public class SubscriptionsListView : SkinListViewNew
    {
        /// <summary>
        /// Initializes a new instance of the SkinListView class.
        /// </summary>
        /// <param name="parent">
        /// A Sktin panel.
        /// </param>
        public SubscriptionsListView(SubscriptionsTabPage parent)
            : base(parent)
        {
            m_parent = parent;
            InitializeMembers();
        }

        private string m_key;
        /// <summary>
        /// Widths in pixels by column index. InitializeColumns reads one entry per column text, so
        /// more than seven texts would throw IndexOutOfRangeException.
        /// </summary>
        private int[] m_initialColumnWidths = new int[] {250, 60, 100, 120, 110, 10, 10 };

        /// <summary>
        /// Destructor.
        /// </summary>
        ~SubscriptionsListView()
        {
            // remove MainForm delegate
            m_skinOptions.MainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
        }

        /// <summary>
        /// Initializes.
        /// </summary>
        /// <returns>
        /// An AldavoError.
        /// </returns>
        public override AldavoError Initialize()
        {
            LocalizationProvider loc = m_skinOptions.MainForm.Lang;
            AldavoError error = AldavoError.NoError;

            // The order here must match columns[0..3] and item.Controls[0..3] as filled in below:
            // entity id, validity, credits, downloads.
            string[] columnTexts = { loc.GetString("Column.Name"),
                                     loc.GetString("Column.Validity"),
                                     loc.GetString("Column.AmountOfCredits"),
                                     loc.GetString("Column.NumberOfDownloads"),
                                   };
            Initialize(false, columnTexts, 712, true);

            return error;
        }

        /// <summary>
        /// Initializes member variables.
        /// </summary>
        protected override void InitializeMembers()
        {
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);

            // add MainForm delegate
            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
        }

        /// <summary>
        /// Initializes all sub controls in the control.
        /// <param name="columnTexts">
        /// Names of the columns in an array.
        /// </param>
        /// <param name="hasButtons">
        /// Does the ListView hold a subcomponent.
        /// </param>
        /// <returns>
        /// An AldavoError.
        /// </returns>
        /// </summary>
        protected override AldavoError InitializeColumns(string[] columnTexts, bool hasButtons)
        {
            int count = columnTexts.Length;
            int fullCount = count;

            if (hasButtons)
            {
                fullCount++;
            }
            // For example, (700 - 10 - 10) / 4 gives 170. Zero column texts without buttons
            // divides by zero. Each column then takes its fixed width from m_initialColumnWidths
            // instead.
            m_avgColumnWidth = (m_initialWidth - m_skinOptions.LeftMarginal - m_skinOptions.RightMarginal) / (fullCount);

            m_usedWidth = 0;

            for (int i = 0; i < count; i++)
            {
                m_avgColumnWidth = m_initialColumnWidths[i];

                m_columnHeader.AvgColumnWidth = m_avgColumnWidth;

                AddColumn(columnTexts[i], i);
            }

            return AldavoError.NoError;
        }

        /// <summary>
        /// Enable/disable download, upload and stop-button
        /// </summary>
        /// <param name="historyData">
        /// Object containing download information.
        /// </param>
        public override void SetButtonVisible(HistoryData historyData)
        {
        }

        /// <summary>
        /// Updates the viewable list.
        /// </summary>
        public override void UpdateList()
        {
        }

        /// <summary>
        /// Adds an item to the listview.
        /// </summary>
        /// <param name="cmdItem">
        /// Includes the commandnumber.
        /// </param>
        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            // A GetSubscriptions reply fans out into one GetSubscriptionsList command per catalog,
            // and each of those replies arrives here as its own fill. Other command numbers are
            // ignored.
            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.GetSubscriptions:
                    RequestSubscriptions(cmdItem);
                    break;
                case ECommandNumber.GetSubscriptionsList:
                    FillSubscriptionsList(cmdItem);
                    break;
                default:
                    return;
            }                
        }

        /// <summary>
        /// Helper method to assign the received data to local elements
        /// </summary>
        /// <param name="cmdItem">
        /// Contains the received subscriptions list data.
        /// </param>
        private void FillSubscriptionsList(CommandItem cmdItem)
        {
            // Any exception from the cast or the fill is swallowed. The finally leaves processing
            // mode even when a null status meant it was never entered.
            try
            {
                ISubscriptionStatus subscriptions = (ISubscriptionStatus)cmdItem.Object;
                AddSubscribtionsToList(subscriptions);
            }
            catch (Exception) { }
            finally
            {
                DisableProcessingMode();
            }
        }

        /// <summary>
        /// Helper method to assign the received data to local elements
        /// </summary>
        /// <param name="subscriptions">
        /// Contains the received subscriptions list data.
        /// </param>
        private void AddSubscribtionsToList(ISubscriptionStatus subscriptions)
        {
            if (subscriptions == null)
            {
                return;
            }

            // Processing mode is entered only for non-null input. Leaving it is done by the
            // caller's finally.
            EnableProcessingMode();

            IDevice device = m_skinOptions.MainForm.ActiveDevice;
            LocalizationProvider loc = m_skinOptions.MainForm.Lang;

            // Old subscriptions are handled before valid ones. Within each dictionary the
            // enumeration order is not defined.
            Dictionary<string, OldSubscription>.Enumerator it = subscriptions.SubscriptionStatusReport.OldSubscriptions.GetEnumerator();
            Dictionary<string, Subscription>.Enumerator it2 = subscriptions.SubscriptionStatusReport.ValidSubscriptions.GetEnumerator();

            while (it.MoveNext())
            {
                AddOldSubscription(it.Current.Value);
            }

            while (it2.MoveNext())
            {
                AddSubscription(it2.Current.Value);
            }
        }

        /// <summary>
        /// Helper method to add an item to the panel.
        /// </summary>
        /// <param name="subs">
        /// Subscription with attached status.
        /// </param>
        private void AddOldSubscription(OldSubscription subs)
        {
            List<CommandItem> buttons = InitializeButtons();
            // ItemExists and FindItem compare against this field, so it must be set before Exists
            // and Find run. It keeps the last handled id afterwards.
            m_key = subs.Entityid;

            // When an entity id is already shown, whether as an old or a valid subscription, the
            // row is updated in place instead of a second one being added. An id present in both
            // dictionaries therefore ends up as a single row.
            if (m_list.Items.Exists(ItemExists))
            {
                UpdateItem(subs);
                return;
            }

            string[] columns = new string[4];
            columns[0] = m_key;

            if (subs.UsageRights != null)
            {
                if (subs.UsageRights.Validity != null)
                {
                    // Delta is read as milliseconds and shown in seconds; 90000 shows as 90.
                    columns[1] = ConvertToSeconds(subs.UsageRights.Validity.Delta).ToString();
                }

                if (subs.UsageRights.AmountOfCredits != null)
                {
                    columns[2] = subs.UsageRights.AmountOfCredits.Value;
                }
                // Any column whose source is null stays null. NumberOfDownloads is filled whenever
                // UsageRights exists.
                columns[3] = subs.UsageRights.NumberOfDownloads.ToString();
            }
            List<string> itemAttributes = new List<string>();
            // AddListViewItem appends, so the new row is the last item. It gets subs as its
            // DataTag, which the lookups match on later.
            AddListViewItem(itemAttributes, columns, buttons);

            // Add data.
            m_list.Items[m_list.Items.Count - 1].DataTag = subs;
        }

        /// <summary>
        /// Helper method to add an item to the panel.
        /// </summary>
        /// <param name="subs">
        /// Subscription with attached status.
        /// </param>
        private void AddSubscription(Subscription subs)
        {
            List<CommandItem> buttons = InitializeButtons();
            m_key = subs.EntityId;

            if (m_list.Items.Exists(ItemExists))
            {
                UpdateItem(subs);
                return;
            }

            string[] columns = new string[4];
            List<string> itemAttributes = new List<string>();
            columns[0] = m_key;

            // The same layout as for old subscriptions, but built from TotalUsageRights.
            if (subs.TotalUsageRights != null)
            {
                if (subs.TotalUsageRights.Validity != null)
                {
                    columns[1] = ConvertToSeconds(subs.TotalUsageRights.Validity.Delta).ToString();
                }

                if (subs.TotalUsageRights.AmountOfCredits != null)
                {
                    columns[2] = subs.TotalUsageRights.AmountOfCredits.Value;
                }
                columns[3] = subs.TotalUsageRights.NumberOfDownloads.ToString();
            }

            AddListViewItem(itemAttributes, columns, buttons);

            // Add data.
            m_list.Items[m_list.Items.Count - 1].DataTag = subs;
        }

        /// <summary>
        /// Helper method to update an item.
        /// </summary>
        /// <param name="subs">
        /// Subscription.
        /// </param>
        private void UpdateItem(OldSubscription subs)
        {
            VirtualItem item = m_list.Items.Find(FindItem);
            if (item == null)
            {
                return;
            }
            int index = m_list.Items.IndexOf(item);

            item.Controls[0].Text = m_key;

            // UsageRights itself is dereferenced without a check, so a row can only be updated
            // from a subscription that has usage rights.
            if (subs.UsageRights.Validity != null)
            {
                // Shown in minutes; 150000 ms gives 2.
                int temp = ConvertToMinutes(subs.UsageRights.Validity.Delta);
                item.Controls[1].Text = temp.ToString();
            }

            if (subs.UsageRights.AmountOfCredits != null)
            {
                item.Controls[2].Text = subs.UsageRights.AmountOfCredits.Value;
            }
            item.Controls[3].Text = subs.UsageRights.NumberOfDownloads.ToString();

            // replace previous item values with new ones.
            m_list.Items[index] = item;
            m_list.Invalidate();
            m_list.Update();
        }

        /// <summary>
        /// Helper method to update an item.
        /// </summary>
        /// <param name="subs">
        /// Subscription.
        /// </param>
        private void UpdateItem(Subscription subs)
        {
            VirtualItem item = m_list.Items.Find(FindItem);
            if (item == null)
            {
                return;
            }
            int index = m_list.Items.IndexOf(item);

            item.Controls[0].Text = m_key;
            string totalValidity = string.Empty;
            string remainValidity = string.Empty;
            // Both TotalUsageRights and RemainingUsageRights must be non-null here. The row shows
            // the remaining values.
            if (subs.TotalUsageRights.Validity != null)
            {
                totalValidity = ConvertToMinutes(subs.TotalUsageRights.Validity.Delta).ToString();
            }

            if (subs.RemainingUsageRights.Validity != null)
            {
                remainValidity = ConvertToMinutes(subs.RemainingUsageRights.Validity.Delta).ToString();
            }
            item.Controls[1].Text = remainValidity;

            string totalCredits = string.Empty;
            string remainCredits = string.Empty;
            if (subs.TotalUsageRights.AmountOfCredits != null)
            {
                totalCredits = subs.TotalUsageRights.AmountOfCredits.Value;
            }

            if (subs.RemainingUsageRights.AmountOfCredits != null)
            {
                remainCredits = subs.RemainingUsageRights.AmountOfCredits.Value;
            }
            item.Controls[2].Text = remainCredits;

            string totalDownloads = string.Empty;
            string remainDownloads = string.Empty;
            totalDownloads = subs.TotalUsageRights.NumberOfDownloads.ToString();
            remainDownloads = subs.RemainingUsageRights.NumberOfDownloads.ToString();
            item.Controls[3].Text = remainDownloads;

            // replace previous item values with new ones.
            m_list.Items[index] = item;
            m_list.Invalidate();
            m_list.Update();
        }

        /// <summary>
        /// Helper method to check if an item already exists.
        /// </summary>
        /// <param name="item">
        /// Subscription status.
        /// </param>
        /// <returns>
        /// True if the item exists.
        /// </returns>
        private bool ItemExists(VirtualItem item)
        {
            // Only DataTags of these two types can match, and any other tag yields false. FindItem
            // applies the same rule.
            if (item.DataTag is OldSubscription)
            {
                OldSubscription tag = (OldSubscription)item.DataTag;
                if (tag.Entityid == m_key)
                {
                    return true;
                }
                return false;
            }
            else if (item.DataTag is Subscription)
            {
                Subscription tag = (Subscription)item.DataTag;
                if (tag.EntityId == m_key)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Helper method to get a spesific item.
        /// </summary>
        /// <param name="item">
        /// View item.
        /// </param>
        /// <returns>
        /// True if the desired item is found.
        /// </returns>
        private bool FindItem(VirtualItem item)
        {
            if (item.DataTag is OldSubscription)
            {
                OldSubscription tag = (OldSubscription)item.DataTag;
                if (tag.Entityid == m_key)
                {
                    return true;
                }
                return false;
            }
            else if (item.DataTag is Subscription)
            {
                Subscription tag = (Subscription)item.DataTag;
                if (tag.EntityId == m_key)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Every row gets two buttons, Renew then Terminate, and each button's Object holds its
        /// label string. A fresh list is built per row, even when the row already exists.
        /// </summary>
        private List<CommandItem> InitializeButtons()
        {
            List<CommandItem> buttons = new List<CommandItem>();
            CommandItem renew = new CommandItem();
            CommandItem terminate = new CommandItem();

            renew.Object = "Renew";
            terminate.Object = "Terminate";

            buttons.Add(renew);
            buttons.Add(terminate);

            return buttons;
        }

        /// <summary>
        /// Helper method that converts milliseconds to seconds.
        /// </summary>
        /// <param name="milliSeconds">
        /// The current value in milliseconds.
        /// </param>
        /// <returns>
        /// A value in seconds.
        /// </returns>
        private int ConvertToSeconds(int milliSeconds)
        {
            // Integer division truncates toward zero, so 1999 gives 1.
            return milliSeconds / 1000;
        }  
        
        /// <summary>
        /// Helper method that converts milliseconds to minutes.
        /// </summary>
        /// <param name="milliSeconds">
        /// The current value in milliseconds.
        /// </param>
        /// <returns>
        /// A value in minutes.
        /// </returns>
        private int ConvertToMinutes(int milliSeconds)
        {
            // Truncates twice toward zero, so 119999 ms gives 1.
            return ((milliSeconds / 1000) / 60);
        }

        private void RequestSubscriptions(CommandItem cmdItem)
        {
            // The cast runs before the error check, so Object must be a ConfigurationResponse or
            // null even when the request failed.
            ConfigurationResponse response = (ConfigurationResponse)cmdItem.Object;
            if(cmdItem.ErrorCode != AldavoError.NoError)
            {
                return;
            }

            Dictionary<string, ICatalogBrowse> catalogSet = response.ClientConfiguration.Catalogs;
            foreach (var item in catalogSet)
            {
                // The "catalogs" entry is skipped. Each other catalog is queued as its own
                // subscriptions list request carrying that catalog as its Object.
                if (!item.Key.Equals("catalogs"))
                {
                    CommandItem cmd = new CommandItem(ECommandNumber.GetSubscriptionsList);
                    cmd.Object = item.Value;
                    m_skinOptions.MainForm.EnqueueCommand(cmd);
                }
            }
        }
    }
}
