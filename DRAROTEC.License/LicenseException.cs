using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace DRAROTEC.License
{
	///<summary>
	/// Exceptions related to license se
	///</summary>
	[ComVisible(true)]
	[Serializable()]
	public class LicenseException : Exception
	{
		/// <summary>
		/// Class constructor
		/// </summary>
		public LicenseException() : base()
		{}
		/// <summary>
		/// Class constructor
		/// </summary>
		public LicenseException(string message) : base(message)
		{}
		/// <summary>
		/// Class constructor
		/// </summary>
		protected LicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{} 
		/// <summary>
		/// Class constructor
		/// </summary>
		public LicenseException(string message, Exception innerException) : base(message, innerException)
		{}
	}
}
