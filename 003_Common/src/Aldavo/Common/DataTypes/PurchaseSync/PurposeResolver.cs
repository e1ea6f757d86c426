/*
 * Maps a MIME type to a purpose bit value. A FileContentHandler is given the MIME type and parsed,
 * and the text from ContentTypeStr() is looked up as a localization ID in one ContentTypeResolver,
 * which is created on first use and then reused.
 */
using System;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    public static class PurposeResolver
    {
        private static ContentTypeResolver ContentTypeResolverInstance
        {
            get
            {
                if (null == s_ctr)
                {
                    s_ctr = new ContentTypeResolver();
                }
                return s_ctr;
            }
        }

        private static ContentTypeResolver s_ctr;


        public static int PurposeFromMimeType(String mimeType)
        {
            FileContentHandler fch = new FileContentHandler();
            fch.SetMimeType(mimeType);
            fch.ParseContent();
            ContentTypeResolver ct = ContentTypeResolverInstance;
            // Text that matches none of the localization IDs it checks yields 0, which
            // PurchaseHistory treats as no purpose.
            return ct.GetContentValueFromLocalizationID(fch.ContentTypeStr());
        }
    }
}
