/*
 * A response type that adds one SubscriptionStatusReport, null until set, to the shared response
 * fields.
 */
namespace Aldavo.Common.DataTypes.Preminet20
{
    public class SubscriptionStatus : BasePreminetResponse20, ISubscriptionStatus, IPreminetResponse, IBasePreminetResponse20
    {
        SubscriptionStatusReport m_subscriptionStatusReport;

        public SubscriptionStatusReport SubscriptionStatusReport
        {
            get { return m_subscriptionStatusReport; }
            set { m_subscriptionStatusReport = value; }
        }
    }
}
