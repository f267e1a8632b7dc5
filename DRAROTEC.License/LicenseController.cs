using System;
using SuperProInterface;
using UsProtection;

namespace DRAROTEC.License
{
	/// <summary>
	/// Controller for the licenseing system of Sentinel Superpro USBkey.
	/// </summary>
	public class LicenseController
	{
		//--- CONSTANTS FOR ERROR
		/// <summary>
		/// date license expired
		/// </summary>
		public const string LICENSE_EXPIRED_CODE = "Eccezione n. 2 sulla sentinella.\nLicenza scaduta.";

		/// <summary>
		/// bad system date
		/// </summary>
		public const string BAD_SYSTEM_DATE_CODE = "Eccezione n. 3 sulla sentinella.\nData di sistema non valida.";

		/// <summary>
		/// user used the program to too many times
		/// </summary>
		public const string TOO_MANY_TIMES_CODE = "Eccezione n. 4 sulla sentinella.\nE' stato raggiunto il massimo numero di utilizzi giornalieri del programma.";

		//--- DATE and NUMBERS

		/// <summary>
		/// Unique key addross.
		/// </summary>
		public const ushort SERIAL_NUMBER_ADDRESS = 0;

		/// <summary>
		/// Not used
		/// </summary>
		public const ushort SYSTEM_FINGERPRINT_ADDRESS = 8;

		/// <summary>
		/// Location of the system changed flag
		/// </summary>
		public const ushort SYSTEM_CHANGES_ADDRESS = 16;

		/// <summary>
		/// Location of the license expiry date coded word
		/// </summary>
		public const ushort LICENSE_EXPIRY_DATE_ADDRESS = 17;

		/// <summary>
		/// Location of the lastest date that the use started the program
		/// </summary>
		public const ushort LAST_RUN_DATE_ADDRESS = 18;

		/// <summary>
		/// Location of the number of runs that occurred on the latest date.
		/// </summary>
		public const ushort RUNS_AT_LAST_RUN_DATE_ADDRESS = 19;

		/// <summary>
		/// Location of modules enabled flags
		/// </summary>
		public const ushort MODULES_ADDRESS = 21;

		/// <summary>
		/// Location of quattroruote license expirydate
		/// </summary>
		public const ushort QUATTRORUOTE_EXPIRY_DATE_ADDRESS = 20;

		/// <summary>
		/// Location of license expiry date for cinquestelle
		/// </summary>
		public const ushort DEMO5_EXPIRY_DATE_ADDRESS = 22;

		/// <summary>
		/// Location of license expiry date for touchflow manager
		/// </summary>
		public const ushort TOUCH_EXPIRY_DATE_ADDRESS = 23;

		/// <summary>
		/// Location of the number of touchflow
		/// </summary>
		public const ushort TOUCH_NUMBER_ADDRESS = 39;

		/// <summary>
		/// Superpro number of cells
		/// </summary>
		public const ushort SUPERPRO_CELLS = 64;

		/// <summary>
		/// Write access to superpro
		/// </summary>
		public const ushort OUR_WRITE_PASSWORD = 56247;

		/// <summary>
		/// Overwrite password-1 access to superpro
		/// </summary>
		public const ushort OVERWRITE_PASSWORD1 = 59878;

		/// <summary>
		/// Overwrite password-2 access to superpro
		/// </summary>
		public const ushort OVERWRITE_PASSWORD2 = 46393;

		/// <summary>
		/// Our developer id in superpro
		/// </summary>
		public const ushort OUR_DEVELOPER_ID = 44717;

		/// <summary>
		/// bit value of bit 0 for module PaintPro, it is the hexadecimal value INT16 0001
		/// </summary>
		public const ushort MODULE_VALUE_PAINTPRO = 1;

		/// <summary>
		/// bit value of bit 1 for module Touchflow Manager, it is the hexadecimal value INT16 0002
		/// </summary>
		public const ushort MODULE_VALUE_DAT = 2;

		/// <summary>
		/// bit value of bit 2 for module 3d, it is the hexadecimal value INT16 0004
		/// </summary>
		public const ushort MODULE_VALUE_3D = 4;

		/// <summary>
		/// bit value of bit 3 for module 5stelle, it is the hexadecimal value INT16 0008
		/// </summary>
		public const ushort MODULE_VALUE_5STELLE = 8;

		/// <summary>
		/// bit value of bit 4 for module CarGest, it is the hexadecimal value INT16 0010
		/// </summary>
		public const ushort MODULE_VALUE_CARGEST = 16;

		/// <summary>
		/// bit value of bit 5 for module TFManager, it is the hexadecimal value INT16 0020
		/// </summary>
		public const ushort MODULE_VALUE_TFMANAGER = 32;
		//--- LIMITS


		/// <summary>
		/// Max. number of times the program can be run in one day
		/// </summary>
		public const int MAX_RUNS_AT_SAME_DATE = 0x64;

		/// <summary>
		/// duration in days after the expiry date during which the license is still accepted
		/// </summary>
		public const int ALLOWED_EXTENTION_DAYS = 0x2D;

		/// <summary>
		/// Starting date for date coding system
		/// </summary>
		public static DateTime dtTheDate = new DateTime(2005, 3, 8, 0, 0, 0);

		/// <summary>
		/// Converts a coded word (days since the starting date) to a date
		/// </summary>
		protected static DateTime CodedWordToDate(ushort w)
		{
			// A coded word counts whole days from dtTheDate, so 0 gives that date itself and 365
			// gives the same calendar day one year later. The ushort range caps the reachable
			// dates at 65535 days after the start.
			DateTime dt = LicenseController.dtTheDate;
			dt = dt.AddDays((double)w);
			return dt;
		}
		
		/// <summary>
		/// Current number of days since the start data
		/// </summary>
		protected static ushort DateToCodedWord(DateTime dt)
		{
			// Only the whole days of the span are kept, so any time of day in dt is dropped and
			// each date maps to a single word.
			TimeSpan theSpan = dt.Subtract(LicenseController.dtTheDate);
			int days = theSpan.Days;
			// Dates before dtTheDate, or more than 65535 days after it, cannot fit in an unsigned
			// 16-bit cell. They raise a LicenseException instead of wrapping around.
			if((days < 0) || (days > 65535))
			{
				throw new LicenseException("Protection Exception: data non valida");
			}
			return (ushort)days;
		}
		#region Public methods	

		/// <summary>
		/// Gets the number of this license.
		/// </summary>
		public static bool ReadLicenseNumber(ref ushort wLicNumber)
		{
			// The serial number cell is read with the developer id alone. Reads never need the
			// write password.
			return SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.SERIAL_NUMBER_ADDRESS, ref wLicNumber);
		}


		/// <summary>
		/// Coded word for the system changed flag:<br/>
		/// <br/>
		/// No license (this is the state immediately after the fingerprint has been encoded). <br/>
		/// Bad - there has been a change in the fingerprint. <br/>
		/// Good - the fingerprint that existed when the license was coded is the same as exists now.
		/// </summary>
		public static bool ReadSystemChanges(ref ushort wSystemChanges)
		{
			return SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.SYSTEM_CHANGES_ADDRESS, ref wSystemChanges);
		}

		/// <summary>
		/// Coded word for the system changed flag:
		/// No license (this is the state immediately after the fingerprint has been encoded). <br/>
		/// Bad - there has been a change in the fingerprint. <br/>
		/// Good - the fingerprint that existed when the license was coded is the same as exists now.
		/// </summary>
		public static bool WriteSystemChanges(ushort wSystemChanges)
		{
			// Every write passes OUR_WRITE_PASSWORD together with the developer id. The return
			// value reports whether the key accepted the cell update.
			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.SYSTEM_CHANGES_ADDRESS, wSystemChanges);
		}

		/// <summary>
		/// Date on which the license expires.
		/// </summary>
		public static bool ReadLicenseExpiryDate(ref DateTime dt)
		{
			ushort w = 0;
			// dt is assigned only when the read succeeds. On failure the caller's value stays as
			// it was, so callers should set a fallback date before calling.
			bool bOK = SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.LICENSE_EXPIRY_DATE_ADDRESS, ref w);
			if(bOK)
			{
				dt = CodedWordToDate(w);
			}
			return bOK;
		}

		/// <summary>
		/// Date on which the license expires.
		/// </summary>
		public static bool WriteLicenseExpiryDate(DateTime dt)
		{
			// The date is encoded before the key is touched. An out-of-range date therefore throws
			// and nothing is written.
			ushort w = DateToCodedWord(dt);
			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.LICENSE_EXPIRY_DATE_ADDRESS, w);
		}


		/// <summary>
		/// Most recent date on which the licensed program was started.<br/>
		/// It is possible to observe that if the user starts the program at 23:59:00
		/// and then starts the it at 00:00:00 the day after, the run at dtLastRun
		/// was 1 minute ago, but it belongs to a different day.
		/// </summary>
		public static bool ReadLastRunDate(ref DateTime dt)
		{
			ushort w = 0;
			bool bOK = SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.LAST_RUN_DATE_ADDRESS, ref w);
			if(bOK)
			{
				dt = CodedWordToDate(w);
			}
			return bOK;
		}

		/// <summary>
		/// Most recent date on which the licensed program was started
		/// </summary>
		public static bool WriteLastRunDate(DateTime dt)
		{
			// Only the day is stored, so two runs on the same calendar day share one coded word
			// whatever their times.
			ushort w = DateToCodedWord(dt);
			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.LAST_RUN_DATE_ADDRESS, w);
		}

		/// <summary>
		/// Number of times that the program was run on the date specified in the cell with address
		/// LAST_RUN_DATE_ADDRESS.
		/// </summary>
		public static bool ReadRunsAtLastRunDate(ref ushort w)
		{
			// This count belongs to the day held at LAST_RUN_DATE_ADDRESS. It must be read and
			// written together with that cell to mean anything.
			return SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.RUNS_AT_LAST_RUN_DATE_ADDRESS, ref w);
		}

		/// <summary>
		/// Number of times that the program was run on the date specified in the cell with address
		/// LAST_RUN_DATE_ADDRESS.
		/// </summary>
		public static bool WriteRunsAtLastRunDate(ushort w)
		{
			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.RUNS_AT_LAST_RUN_DATE_ADDRESS, w);
		}
		
		/// <summary>
		/// reads Modules of app
		/// </summary>
		public static bool ReadModules(ref ushort w)
		{
			// The result is a bit set of MODULE_VALUE_* flags. Each module tests its own bit, so
			// one word can enable several modules at once.
			return SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.MODULES_ADDRESS, ref w);
		}

		/// <summary>
		/// Writes Modules of app
		/// </summary>
		public static bool WriteModules(ushort w)
		{
			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.MODULES_ADDRESS, w);
		}
		/// <summary>
		/// reads QuattroruoteExpiryDate of app
		/// </summary>
		public static bool ReadQuattroruoteExpiryDate(ref DateTime dt)
		{
			ushort w = 0;
			bool bOK = SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.QUATTRORUOTE_EXPIRY_DATE_ADDRESS, ref w);
			if(bOK)
			{
				dt = CodedWordToDate(w);
			}
			return bOK;
		}

		/// <summary>
		/// Writes QuattroruoteExpiryDate of app
		/// </summary>
		public static bool WriteQuattroruoteExpiryDate(DateTime dt)
		{
			ushort w = DateToCodedWord(dt);

			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.QUATTRORUOTE_EXPIRY_DATE_ADDRESS, w);
		}
		/// <summary>
		/// reads date to expiration for cinquestelle demo
		/// </summary>
		public static bool ReadCinqueStelleDemoExpiryDate(ref DateTime dt)
		{
			ushort w = 0;
			bool bOK = SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.DEMO5_EXPIRY_DATE_ADDRESS, ref w);
			if(bOK)
			{
				dt = CodedWordToDate(w);
			}
			return bOK;
		}

		/// <summary>
		/// Writes date to expiration for cinquestelle demo
		/// </summary>
		public static bool WriteCinqueStelleDemoExpiryDate(DateTime dt)
		{
			ushort w = DateToCodedWord(dt);

			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.DEMO5_EXPIRY_DATE_ADDRESS, w);
		}
		/// <summary>
		/// TFManager
		/// </summary>
		public static bool ReadTouchExpiryDate(ref DateTime dt)
		{
			ushort w = 0;
			bool bOK = SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.TOUCH_EXPIRY_DATE_ADDRESS, ref w);
			if(bOK)
			{
				dt = CodedWordToDate(w);
			}
			return bOK;
		}

		/// <summary>
		/// Touchflow manager
		/// </summary>
		public static bool WriteTouchExpiryDate(DateTime dt)
		{
			ushort w = DateToCodedWord(dt);

			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.TOUCH_EXPIRY_DATE_ADDRESS, w);
		}
		/// <summary>
		/// TFManager
		/// </summary>
		public static bool ReadTouchNumber(ref ushort w)
		{
			return SuperproUtil.ReadCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.TOUCH_NUMBER_ADDRESS, ref w);
		}

		/// <summary>
		/// TFManager
		/// </summary>
		public static bool WriteTouchNumber(ushort w)
		{
			return SuperproUtil.WriteCell(LicenseController.OUR_DEVELOPER_ID, LicenseController.OUR_WRITE_PASSWORD, LicenseController.TOUCH_NUMBER_ADDRESS, w);
		}
		/// <summary>
		/// check if Datling is active
		/// </summary>
		public static bool DatEnabled()
		{
			ushort w = 0;
			bool bOK = ReadModules(ref w);
			if (bOK && ((w & LicenseController.MODULE_VALUE_DAT) != 0)) 
			{
				return true;
			} 
			return false;
		}
		/// <summary>
		/// check if 3D is active
		/// </summary>
		public static bool ThreedEnabled()
		{
			ushort w = 0;
			bool bOK = ReadModules(ref w);
			// 3D also counts as enabled whenever CinquestelleEnabled returns true, even with the
			// 3D bit clear, for example with a running demo.
			if (bOK && (((w & LicenseController.MODULE_VALUE_3D) != 0) || CinquestelleEnabled())) 
			{
				return true;
			} 
			return false;
		}

		/// <summary>
		/// check if 5 Stelle is Active
		/// </summary>
		public static bool CinquestelleEnabled()
		{
			ushort w = 0;
			// Today is the fallback date. If the demo expiry cannot be read, the comparison below
			// finds today not later than dt and the demo is treated as still valid.
			DateTime dt = DateTime.Today;
			try
			{
				if (!ReadModules(ref w))
				{
					return false;
				}
				
				// With the 5stelle bit set the module is enabled with no date check. The demo
				// expiry cell is consulted only when the bit is clear.
				if ((w & LicenseController.MODULE_VALUE_5STELLE) == 0)
				{
					ReadCinqueStelleDemoExpiryDate(ref dt);
					// The comparison is strict, so the demo still works on the expiry day itself
					// and stops the next day.
					if (DateTime.Today > dt)
					{
						return false;
					}
				}
					
				return true;
				
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		/// <summary>
		/// check if cargest is active
		/// </summary>
		public static bool CarGestEnabled()
		{
			// CarGest is checked through the sentinel instance with product id 5, which matches
			// CARGEST_PRODUCT_ID, and not through the modules word.
			if (!ManProtectionBoostrap.getInstanceSentinel().licenseExists(5)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// check if paintPro is active
		/// </summary>
		public static bool PaintProEnabled()
		{
			ushort w = 0;
			try
			{
				if(!ReadModules(ref w))
				{
					return false;
				}
				if ((w & LicenseController.MODULE_VALUE_PAINTPRO) == 0)
				{
					return false;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// check if the license is expired
		/// </summary>
		public static bool CheckStartUpLicenseExpired()
		{
			// Both dates start at today, so if the expiry cell is not read the limit becomes today
			// plus the grace days.
			DateTime theExpiryDate = DateTime.Today, todayDate = DateTime.Today;
			ReadLicenseExpiryDate(ref theExpiryDate);
			// ALLOWED_EXTENTION_DAYS is 0x2D, that is 45 days. A license expiring on day N is
			// still accepted up to day N+45 and rejected from day N+46.
			theExpiryDate = theExpiryDate.AddDays(LicenseController.ALLOWED_EXTENTION_DAYS);
			ushort w = 0;
			ReadLicenseNumber(ref w);
			// When the date is past the limit, a LicenseException carrying LICENSE_EXPIRED_CODE is
			// thrown. Otherwise the method returns true, never false.
			if(todayDate > theExpiryDate)
			{
				throw new LicenseException(LicenseController.LICENSE_EXPIRED_CODE);
			}
			return true;
		}

		/// <summary>
		/// check if the license is expired
		/// </summary>
		public static bool CheckStartUpLicenseExpired(int productId)
		{
			// Expiry for a product id is decided by the sentinel instance and not by the dated
			// cells on the key. An expired product raises the same LICENSE_EXPIRED_CODE message.
			if (ManProtectionBoostrap.getInstanceSentinel().licenseExpired(productId)) {
				throw new LicenseException(LicenseController.LICENSE_EXPIRED_CODE);
			}
			return true;

		}
		#endregion
	}
}
