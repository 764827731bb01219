using System;


namespace VellaVik
{
	/// <summary>
	/// Status data from device
	/// </summary>
	public sealed class PrinterStatus : PrinterStatusBase
	{
		/// <summary>
		/// Fields are internal so the code that parses a status reply can set them directly;
		/// outside callers only see the read-only properties below.
		/// </summary>
		internal bool coverOpen;
		internal bool offline;
		internal bool compulsionSwitch;
		internal bool overTemp;
		internal bool unrecoverableError;
		internal bool cutterError;
		internal bool mechanicalError;
		internal bool headThermistorError;
		internal bool receiveBufferOverflow;
		internal bool pageModeCommandError;
		internal bool paperDetectionError;
		internal bool blackMarkError;
		internal bool jamError;
		internal bool presenterPaperJamError;
		internal bool headUpError;
		internal bool voltageError;
		internal bool receiptBlackMarkDetection;
		internal bool rollPositionError;
		internal bool receiptPaperEmpty;
		internal bool receiptPaperNearEmptyInner;
		internal bool receiptPaperNearEmptyOuter;
		internal bool slipBOF;
		internal bool slipCOF;
		internal bool slipTOF;
		internal bool paperPresent;
		internal bool presenterPaperPresent;
		internal bool stackerFull;
		internal bool peelerPaperPresent;
		internal bool slipPaperPresent;
		internal bool validationPaperPresent;
		internal bool etbAvailable;
		/// <summary>
		/// Counter held in one byte, so it ranges 0 to 255 and is only meaningful together with
		/// etbAvailable.
		/// </summary>
		internal byte etbCounter;
		/// <summary>
		/// Byte-valued fields hold codes read from the device rather than flags; 0 is the default
		/// before any parsing.
		/// </summary>
		internal byte presenterState;
		internal byte connectedInterface;
		internal byte drawer1OpenedMethod;
		internal bool drawer1OpenCloseSignal;
		internal byte drawer2OpenedMethod;
		internal bool drawer2OpenCloseSignal;
		internal bool externalDevice1Connected;
		internal bool externalDevice2Connected;
		internal bool partsReplacementNotification;
		internal bool cleaningNotification;
		internal byte detectedPaperWidth;
		/// <summary>
		/// Kept as the exact array passed in, so callers can decode bits this class does not
		/// expose.
		/// </summary>
		private byte[] rawStatus;
		/// <summary>
		/// Every flag starts false and every byte field starts 0, so a status that is never parsed
		/// reads as no errors, no paper and no drawer signal rather than as a failure.
		/// </summary>
		internal PrinterStatus(Byte[] rawStatus)
		{
			this.coverOpen = false;
			this.offline = false;
			this.compulsionSwitch = false;
			this.overTemp = false;
			this.unrecoverableError = false;
			this.cutterError = false;
			this.mechanicalError = false;
			this.headThermistorError = false;
			this.receiveBufferOverflow = false;
			this.pageModeCommandError = false;
			this.paperDetectionError = false;
			this.blackMarkError = false;
			this.jamError = false;
			this.presenterPaperJamError = false;
			this.headUpError = false;
			this.voltageError = false;
			this.receiptBlackMarkDetection = false;
			this.rollPositionError = false;
			this.receiptPaperEmpty = false;
			this.receiptPaperNearEmptyInner = false;
			this.receiptPaperNearEmptyOuter = false;
			this.slipBOF = false;
			this.slipCOF = false;
			this.slipTOF = false;
			this.paperPresent = false;
			this.presenterPaperPresent = false;
			this.stackerFull = false;
			this.peelerPaperPresent = false;
			this.slipPaperPresent = false;
			this.validationPaperPresent = false;
			this.etbAvailable = false;
			this.etbCounter = 0;
			this.presenterState = 0;
			this.connectedInterface = 0;
			this.drawer1OpenedMethod = 0;
			this.drawer1OpenCloseSignal = false;
			this.drawer2OpenedMethod = 0;
			this.drawer2OpenCloseSignal = false;
			this.externalDevice1Connected = false;
			this.externalDevice2Connected = false;
			this.partsReplacementNotification = false;
			this.cleaningNotification = false;
			this.detectedPaperWidth = 0;
			// The reference is stored without a copy, so later changes to the caller's array show
			// through RawStatus, and a null argument is kept as null.
			this.rawStatus = rawStatus;
		}

		/// <summary>
		/// Cover is open
		/// </summary>
		public bool CoverOpen
		{
			get
			{
				return this.coverOpen;
			}
		}
		/// <summary>
		/// Device is offline
		/// </summary>
		public bool Offline
		{
			get
			{
				return this.offline;
			}
		}


		/// <summary>
		/// Compulsion switch is pushed
		/// </summary>
		public bool CompulsionSwitch
		{
			get
			{
				return this.compulsionSwitch;
			}
		}
		/// <summary>
		/// Over temperature error is occured
		/// </summary>
		public bool OverTemp
		{
			get
			{
				return this.overTemp;
			}
		}


		/// <summary>
		/// Unrecoverable error is occured
		/// </summary>
		public bool UnrecoverableError
		{
			get
			{
				return this.unrecoverableError;
			}
		}
		/// <summary>
		/// Cutter error is occured
		/// </summary>
		public bool CutterError
		{
			get
			{
				return this.cutterError;
			}
		}


		/// <summary>
		/// Mechanical error is occured
		/// </summary>
		public bool MechanicalError
		{
			get
			{
				return this.mechanicalError;
			}
		}
		/// <summary>
		/// Head thermistor error is occured
		/// </summary>
		public bool HeadThermistorError
		{
			get
			{
				return this.headThermistorError;
			}
		}


		/// <summary>
		/// Receive buffer overflow error is occured
		/// </summary>
		public bool ReceiveBufferOverflow
		{
			get
			{
				return this.receiveBufferOverflow;
			}
		}
		/// <summary>
		/// Page mode command error is occured
		/// </summary>
		public bool PageModeCommandError
		{
			get
			{
				return this.pageModeCommandError;
			}
		}


		/// <summary>
		/// Paper detection error is occured
		/// </summary>
		public bool PaperDetectionError
		{
			get
			{
				return this.paperDetectionError;
			}
		}
		/// <summary>
		/// Black mark error is occured
		/// </summary>
		public bool BlackMarkError
		{
			get
			{
				return this.blackMarkError;
			}
		}


		/// <summary>
		/// Jam error is occured
		/// </summary>
		public bool JamError
		{
			get
			{
				return this.jamError;
			}
		}
		/// <summary>
		/// PresenterPaperJam error is occured
		/// </summary>
		public bool PresenterPaperJamError
		{
			get
			{
				return this.presenterPaperJamError;
			}
		}


		/// <summary>
		/// HeadUp error is occured
		/// </summary>
		public bool HeadUpError
		{
			get
			{
				return this.headUpError;
			}
		}
		/// <summary>
		/// Voltage error is occured
		/// </summary>
		public bool VoltageError
		{
			get
			{
				return this.voltageError;
			}
		}


		/// <summary>
		/// Receipt Black Mark error is occured
		/// </summary>
		public bool ReceiptBlackMarkDetection
		{
			get
			{
				return this.receiptBlackMarkDetection;
			}
		}
		/// <summary>
		/// Roll position error is occured
		/// </summary>
		public bool RollPositionError
		{
			get
			{
				return this.rollPositionError;
			}
		}


		/// <summary>
		/// Receipt paper is empty
		/// </summary>
		public bool ReceiptPaperEmpty
		{
			get
			{
				return this.receiptPaperEmpty;
			}
		}
		/// <summary>
		/// Receipt paper is near empty (Inner)
		/// </summary>
		public bool ReceiptPaperNearEmptyInner
		{
			get
			{
				return this.receiptPaperNearEmptyInner;
			}
		}


		/// <summary>
		/// Receipt paper is near empty (Outer)
		/// </summary>
		public bool ReceiptPaperNearEmptyOuter
		{
			get
			{
				return this.receiptPaperNearEmptyOuter;
			}
		}
		/// <summary>
		/// Slip paper is detected BOF
		/// </summary>
		public bool SlipBOF
		{
			get
			{
				return this.slipBOF;
			}
		}


		/// <summary>
		/// Slip paper is detected COF
		/// </summary>
		public bool SlipCOF
		{
			get
			{
				return this.slipCOF;
			}
		}
		/// <summary>
		/// Slip paper is detected TOF
		/// </summary>
		public bool SlipTOF
		{
			get
			{
				return this.slipTOF;
			}
		}


		/// <summary>
		/// Receipt paper is detected - For IV, IK, T100II, T300, F100
		/// </summary>
		public bool PaperPresent
		{
			// Whether this flag or PresenterPaperPresent carries the paper reading depends on the
			// printer model, per the summary above; the other one stays false.
			get
			{
				return this.paperPresent;
			}
		}
		/// <summary>
		/// Receipt paper is detected - For SM-T
		/// </summary>
		public bool PresenterPaperPresent
		{
			// Stays false on models that report paper through PaperPresent instead.
			get
			{
				return this.presenterPaperPresent;
			}
		}


		/// <summary>
		/// Stacker is full
		/// </summary>
		public bool StackerFull
		{
			get
			{
				return this.stackerFull;
			}
		}
		/// <summary>
		/// Peeler paper is detected
		/// </summary>
		public bool PeelerPaperPresent
		{
			get
			{
				return this.peelerPaperPresent;
			}
		}


		/// <summary>
		/// Slip paper is detected
		/// </summary>
		public bool SlipPaperPresent
		{
			get
			{
				return this.slipPaperPresent;
			}
		}
		/// <summary>
		/// Validation paper is detected
		/// </summary>
		public bool ValidationPaperPresent
		{
			get
			{
				return this.validationPaperPresent;
			}
		}


		/// <summary>
		/// ETB is available
		/// </summary>
		public bool ETBAvailable
		{
			get
			{
				return this.etbAvailable;
			}
		}
		/// <summary>
		/// ETB counter
		/// </summary>
		public byte ETBCounter
		{
			get
			{
				// Only meaningful when ETBAvailable is true; otherwise it keeps the default 0.
				return this.etbCounter;
			}
		}


		/// <summary>
		/// Presenter State
		/// </summary>
		public byte PresenterState
		{
			get
			{
				// Raw code from the device; 0 also means it was never set by parsing.
				return this.presenterState;
			}
		}
		/// <summary>
		/// Connected interface
		/// </summary>
		public byte ConnectedInterface
		{
			get
			{
				// Raw interface code from the device, with 0 as the unparsed default.
				return this.connectedInterface;
			}
		}


		/// <summary>
		/// Cash drawer open method (Drawer 1)
		/// </summary>
		public byte Drawer1OpenedMethod
		{
			get
			{
				// Raw method code, not a flag; 0 is the default before parsing.
				return this.drawer1OpenedMethod;
			}
		}
		/// <summary>
		/// Cash drawer open close signal (Drawer 1)
		/// </summary>
		public bool Drawer1OpenCloseSignal
		{
			get
			{
				// Reports the drawer signal line only; whether true means open or closed depends
				// on the drawer's wiring.
				return this.drawer1OpenCloseSignal;
			}
		}


		/// <summary>
		/// Cash drawer open method (Drawer 2)
		/// </summary>
		public byte Drawer2OpenedMethod
		{
			get
			{
				// Raw method code, not a flag; 0 is the default before parsing.
				return this.drawer2OpenedMethod;
			}
		}
		/// <summary>
		/// Cash drawer open close signal (Drawer 2)
		/// </summary>
		public bool Drawer2OpenCloseSignal
		{
			get
			{
				return this.drawer2OpenCloseSignal;
			}
		}


		/// <summary>
		/// External device 1
		/// </summary>
		public bool ExternalDevice1Connected
		{
			get
			{
				return this.externalDevice1Connected;
			}
		}
		/// <summary>
		/// External device 2
		/// </summary>
		public bool ExternalDevice2Connected
		{
			get
			{
				return this.externalDevice2Connected;
			}
		}


		/// <summary>
		/// Parts replacement notification
		/// </summary>
		public bool PartsReplacementNotification
		{
			get
			{
				return this.partsReplacementNotification;
			}
		}
		/// <summary>
		/// Cleaning notification
		/// </summary>
		public bool CleaningNotification
		{
			get
			{
				return this.cleaningNotification;
			}
		}


		/// <summary>
		/// Paper width
		/// </summary>
		public byte DetectedPaperWidth
		{
			get
			{
				// Raw width code from the device; 0 means no width was parsed.
				return this.detectedPaperWidth;
			}
		}
		/// <summary>
		/// rawStatus
		/// </summary>
		public byte[] RawStatus
		{
			get
			{
				// Returns the stored array itself, so changing its contents also changes what
				// later readers of this status see.
				return this.rawStatus;
			}
		}

	}
}
