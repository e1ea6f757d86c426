/*
 * Declares the search contract for catalogs and an empty abstract base class that implements
 * nothing of it.
 */
using System.Collections.Generic;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Preminet20
{
  public interface ICatalogSearcher
  {  
	  bool DoSimpleSearch( SimpleSearch srchClass );
		/// <summary>
		/// An implementation must assign validItems before it returns.
		/// </summary>
		void DoValidItemsSawyerSearch( out SortedList<string, ItemInfo> validItems, LimitedStack<object> sawyerStack, ItemRetriever itemRetriever );
		/// <summary>
		/// The caller must pass an assigned list, and the method may add to it or replace it.
		/// </summary>
		void GetSearchCatalogs( ref List<ICatalog> catalogs );

  }

	public abstract class BaseCatalogSearcher
	{
	}
}
