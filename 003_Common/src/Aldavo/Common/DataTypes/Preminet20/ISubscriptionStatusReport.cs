/*
 * Holds a subscription status report as two string-keyed dictionaries, one of Subscription and one
 * of OldSubscription, both created empty so they can be filled at once. The setters replace a
 * dictionary outright and accept null, after which the getter returns null.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A class for containing the subscription status.
    /// </summary>
    [Serializable()]
    public class SubscriptionStatusReport : ISubscriptionStatusReport
    {

            
        private Dictionary<string, Subscription> m_validSubscriptions = new Dictionary<string, Subscription>();
        private Dictionary<string, OldSubscription> m_oldSubscriptions = new Dictionary<string,OldSubscription>();

        public Dictionary<string, OldSubscription> OldSubscriptions
        {
            get { return m_oldSubscriptions; }
            set { m_oldSubscriptions = value; }
        }

        /// <summary>
        /// Valid subscriptions
        /// </summary>
        public Dictionary<string, Subscription> ValidSubscriptions
        {
            get { return m_validSubscriptions; }
            set { m_validSubscriptions = value; }
        }


    }


}
