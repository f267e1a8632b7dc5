/*
 * Defines fixed integer product identifiers, numbered 0 through 10 with no gaps or duplicates.
 */
namespace DRAROTEC.License
{
	/// <summary>
	/// Description of ProductsIds.
	/// </summary>
	public class ProductsIds
	{
		public const int OLTRE3D_PRODUCT_ID = 0;
		public const int TOUCHFLOW_PRODUCT_ID = 1;
		public const int PAINTPRO_PRODUCT_ID = 2;
		
		public const int OLTRE3DCINQUESTELLE_PRODUCT_ID = 3;
		public const int PROTECH_PRODUCT_ID = 4;
		/// <summary>
		/// CarGestEnabled passes the literal 5 to licenseExists instead of this constant, so
		/// changing this value alone would not change that check.
		/// </summary>
		public const int CARGEST_PRODUCT_ID = 5;
		public const int EVSAVEX_PRODUCT_ID = 6;
		public const int TOUCHFLOW_MANAGER_PRODUCT_ID = 7;
		public const int COLLECT_PRODUCT_ID = 8;
		public const int JIGO_PRODUCT_ID = 9;
		
		public const int OLTRE3D_ANONYMOUS_PRODUCT_ID = 10;
	}
}
