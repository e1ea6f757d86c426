/*
 * Derives display values for a completed purchase whenever the PurchaseProcessed property receives
 * a non-null object. The constructor stores the purchase information and the per-entity purchase
 * entries. The setter then takes the first processed entity's id and fills the option name, option
 * id, option price, final price, payment method name and validity text from those two sources.
 * Each value keeps its earlier content when its lookup misses. The constructor must therefore
 * supply non-null information and entries before the setter runs. Payment-based values come from
 * the first payment in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class PurchaseSyncInformation : IPurchaseSyncInformation
    {
        #region variables
        string m_purchaseOptionName = String.Empty;
        string m_purchaseOptionID = String.Empty;
        string m_purchaseOptionPrice = String.Empty;
        string m_finalPrice = String.Empty;
        string m_paymentMethodName = String.Empty;
        string m_validityTime = String.Empty;

        /// <summary>
        /// The constructor replaces these initial objects with its arguments, which are used
        /// without null checks.
        /// </summary>
        PurchaseInformation m_purchaseInformation = new PurchaseInformation();
        /// <summary>
        /// This default is stored straight into the field, so the derivation in the setter does not
        /// run for it; nothing is derived until PurchaseProcessed is assigned.
        /// </summary>
        PurchaseProcessed m_purchaseProcessed = new PurchaseProcessed();
        Dictionary<string, PurchaseEntity> m_purchaseEntity = new Dictionary<string, PurchaseEntity>();
        string m_entityId;

        #endregion
        #region properties
        public string PurchaseOptionName
        {
            get { return m_purchaseOptionName; }
            set { m_purchaseOptionName = value; }
        }

        public string PurchaseOptionID
        {
            get { return m_purchaseOptionID; }
            set { m_purchaseOptionID = value; }
        }

        public string PurchaseOptionPrice
        {
            get { return m_purchaseOptionPrice; }
            set { m_purchaseOptionPrice = value; }
        }

        public string FinalPrice
        {
            get { return m_finalPrice; }
            set { m_finalPrice = value; }
        }

        public string PaymentMethodName
        {
            get { return m_paymentMethodName; }
            set { m_paymentMethodName = value; }
        }

        public string ValidityTime
        {
            get { return m_validityTime; }
            set { m_validityTime = value; }
        }

        public string EntityId
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }
        #endregion
        #region constructors
        public PurchaseSyncInformation(PurchaseInformation pInformation, Dictionary<string, PurchaseEntity> purchaseEntity)
        {
            m_purchaseInformation = pInformation;
            m_purchaseEntity = purchaseEntity;
        }
        #endregion
        public PurchaseProcessed PurchaseProcessed
        {
            get { return m_purchaseProcessed; }
            // Each non-null assignment reruns the whole derivation; assigning null stores null and
            // leaves the derived values untouched.
            set 
            { 
                m_purchaseProcessed = value;
                if (m_purchaseProcessed != null)
                {
                    SetPurchaseSyncInformation();
                }
            }
        }

        private void SetPurchaseSyncInformation()
        {
            // With an empty entity dictionary, m_entityId keeps any earlier value, so the null
            // check stops the run only when no id has ever been found.
            GetEntityId(m_purchaseProcessed.Entities);
            if (m_entityId == null)
                return;
            SetPurchaseOptionName();
            SetPurchaseOptionId();
            SetPurchaseOptionPrice();
            SetPurchaseOptionFinalPrice();
            SetPaymentMethodName();
            SetValidityTime();
        }

        /// <summary>
        /// Takes the Id of the first entry's Entity value rather than its dictionary key; the two
        /// may differ.
        /// </summary>
        private void GetEntityId(Dictionary<string, Entity> purchasedEntity)
        {
            foreach (KeyValuePair<string, Entity> entry in purchasedEntity)
            {
                m_entityId = entry.Value.Id;
                break;
            }
        }
        private void SetPurchaseOptionName()
        {
            // Uses the first payment's Name.Value; a payment with a null Name makes this throw.
            foreach (KeyValuePair<string, PaymentDetails> paymentDetails in m_purchaseInformation.Payments)
            {
                m_purchaseOptionName = paymentDetails.Value.Name.Value;
                break;
            }
        }

        private void SetPurchaseOptionId()
        {
            // m_entityId is non-null here because SetPurchaseSyncInformation returns early
            // otherwise, so ContainsKey cannot throw on a null key.
            if (m_purchaseEntity.ContainsKey(m_entityId))
            {
                m_purchaseOptionID = m_purchaseEntity[m_entityId].PurchaseOptionId;
            }
        }

        private void SetPurchaseOptionPrice()
        {
            // PriceText is the listed price; the final price below comes from the separate Price
            // object.
            if (m_purchaseInformation.Entities.ContainsKey(m_entityId))
            {
                m_purchaseOptionPrice = m_purchaseInformation.Entities[m_entityId].PriceText;
            }
        }

        private void SetPurchaseOptionFinalPrice()
        {
            // Price is checked for null because its Value is read, while PriceText above is read
            // without that check.
            if (m_purchaseInformation.Entities.ContainsKey(m_entityId) &&
                m_purchaseInformation.Entities[m_entityId].Price != null)
            {
                m_finalPrice = m_purchaseInformation.Entities[m_entityId].Price.Value;
            }
        }
        
        private void SetPaymentMethodName()
        {
            // Same first payment as SetPurchaseOptionName, since the dictionary is enumerated in
            // the same order without changes in between.
            foreach (KeyValuePair<string, PaymentDetails> paymentDetails in m_purchaseInformation.Payments)
            {
                m_paymentMethodName = paymentDetails.Value.Method;
                break;
            }
        }

        private void SetValidityTime()
        {
            m_validityTime = "not implemented yet";
        }

    }
}
