/*
 * Builds one immutable record from a ResponseReader and exposes it through three interfaces. The
 * constructor fills every field by passing the same reader to a chain of static Read helpers. The
 * property getters only return those fields, so all parsing happens at construction.
 */
using System;
using System.Collections.Generic;
using VelriVia;

namespace Interop
{
	/// <summary>
	/// Implements ICapabilityResponse, IVirtualMachineInformation and IHostIdCollection. All three
	/// views share the same fields, so a caller can cast between them without extra reads.
	/// </summary>
	internal sealed class CapabilityResponse : ICapabilityResponse, IVirtualMachineInformation, IHostIdCollection
	{
		private readonly MessageTypeEnum messageType;
		private readonly IFeatureCollection featureCollection;
		private readonly uint renewInterval;
		private readonly string serverName;
		private readonly string serverUri;
		private readonly List<IResponseStatus> status;
		private readonly byte[] uuid;
		private readonly string correlationId;
		private readonly bool isPreview;
		private readonly bool confirmationRequestNeeded;
		private readonly bool cloneSuspect;
		private readonly LicenseServerInstance serverInstance;
		private readonly KeyValuePair<HostIdEnum, string> serverId;
		private readonly DateTime? servedTime;
		private readonly ReadOnlyDictionary vendorDictionary;
		private readonly ReadOnlyDictionary virtualMachineInfo;
		private readonly MachineTypeEnum virtualMachineType;
		private readonly string backupServerUri;
		private readonly Dictionary<HostIdEnum, List<string>> hostIds;
		/// <summary>
		/// Each field is assigned from a helper call that receives the shared reader. The calls run
		/// in the fixed order written here, so adding, removing or reordering a call changes which
		/// helper sees the reader in which state.
		/// </summary>
		public CapabilityResponse(ResponseReader reader)
		{
			// These starting values for serverName, serverUri, serverId and servedTime are each
			// assigned again by a Read call further down.
			serverName = string.Empty;
			serverUri = string.Empty;
			serverId = new KeyValuePair<HostIdEnum, string>((HostIdEnum)MessageCodes.GetValue(624), null);
			NullableDateTimeResetter.Reset(ref servedTime);
			messageType = SingletonHolder50.Read(reader);
			featureCollection = SingletonHolder36.Read(reader);
			renewInterval = SingletonHolder15.Read(reader);
			serverName = ServerNameReader.Read(reader);
			serverUri = LicenseVariant31.Read(reader);
			status = SingletonHolder66.Read(reader);
			uuid = LicenseVariant53.Read(reader);
			correlationId = SingletonHolder41.Read(reader);
			isPreview = LicenseVariant21.Read(reader);
			confirmationRequestNeeded = SingletonHolder43.Read(reader);
			cloneSuspect = LicenseVariant33.Read(reader);
			serverInstance = SingletonHolder70.Read(reader);
			vendorDictionary = SingletonHolder37.Read(reader);
			virtualMachineInfo = SingletonHolder10.Read(reader);
			virtualMachineType = SingletonHolder52.Read(reader);
			backupServerUri = SingletonHolder44.Read(reader);
			hostIds = LicenseVariant08.Read(reader);
			serverId = SingletonHolder88.Read(reader);
			servedTime = SingletonHolder46.Read(reader);
		}
		public MessageTypeEnum Type => messageType;
		public uint RenewInterval => renewInterval;
		public string ServerName => serverName;
		public string ServerURI => serverUri;
		public string BackupServerURI => backupServerUri;
		/// <summary>
		/// The getter hands back the stored list itself, not a copy. Additions or removals by a
		/// caller change what every later Status read sees, despite the readonly field.
		/// </summary>
		public List<IResponseStatus> Status => status;
		public byte[] UUID => uuid;
		public string CorrelationId => correlationId;
		public bool IsPreview => isPreview;
		public bool ConfirmationRequestNeeded => confirmationRequestNeeded;
		public bool CloneSuspect => cloneSuspect;
		public LicenseServerInstance ServerInstance => serverInstance;
		public KeyValuePair<HostIdEnum, string> ServerId => serverId;
		public DateTime? ServedTime => servedTime;
		public MachineTypeEnum VirtualMachineType => virtualMachineType;
		public ReadOnlyDictionary VirtualMachineInfo => virtualMachineInfo;
		public ReadOnlyDictionary VendorDictionary => vendorDictionary;
		public IFeatureCollection FeatureCollection => featureCollection;
		/// <summary>
		/// The getter returns the stored dictionary reference, so callers share and can modify its
		/// lists.
		/// </summary>
		public Dictionary<HostIdEnum, List<string>> HostIds => hostIds;
	}
}
