/*
 * Base view model for one row in a tree of network nodes. It holds an IPv4 address as four
 * editable octet strings, a fetched licence, child rows and an error map that is exposed through
 * IDataErrorInfo. Editing an octet rebuilds the address and asks the tree to revalidate.
 * UpdateFetchErrors then sets or clears the Octet1 error that gates FetchCommand. When a licence
 * arrives through Handle, the error state is recomputed from the root, which pushes the check down
 * to every child. Subclasses supply Type, and the base FetchAsync overloads do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AboutBox;
using App.Strings;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
	internal abstract class ExternalNode : ObservableObject, IExternalNode, IHandler<ILicenseInfo>, IDataErrorInfo, IDisposable
	{
		/// <summary>
		/// Direct child rows. AddChild also registers each child with nodeTree, so removals must
		/// update both.
		/// </summary>
		protected readonly IList<IExternalNode> children = new List<IExternalNode>();

		/// <summary>
		/// Maps a property name to its error text. In this class the text is always the property
		/// name itself, and any entry makes HasError true.
		/// </summary>
		protected readonly IDictionary<string, string> errors = new Dictionary<string, string>();

		/// <summary>
		/// Holds the part-number prefixes a root's licence must match. An empty list keeps a root
		/// in the Version error, because Any returns false.
		/// </summary>
		protected IList<PartNumber> partNumbers = new List<PartNumber>();

		protected IPAddress ipAddress;

		protected INodeViewModel nodeTree;

		/// <summary>
		/// Never assigned in this class, so CancelFetch does nothing until derived fetch code sets
		/// it.
		/// </summary>
		protected CancellationTokenSource cancellationSource;

		protected HostID hostId;

		protected ILicenseService licenseService;

		/// <summary>
		/// The octet strings mirror raw UI text and can hold invalid input. While any of them fails
		/// to parse, ipAddress is null.
		/// </summary>
		protected string octet1;

		protected string octet2;

		protected string octet3;

		protected string octet4;

		protected IMessageProcessor messageProcessor;

		protected IHostConnection connection;

		private ControlStatus _deleteStatus;

		private ControlStatus _fetchStatus;

		private ILicenseBase _license;

		private ControlStatus _status;

		public ExternalNode(ILicenseService licenseService, IMessageProcessor messageProcessor, INodeViewModel nodeTree, IPAddress ipAddress, IHostConnection connection)
		{
			this.licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());

			this.messageProcessor = Validator.ThrowIfNull(messageProcessor, StringTable.StringEntry4());

			this.nodeTree = Validator.ThrowIfNull(nodeTree, StringTable.StringEntry259());

			this.ipAddress = Validator.ThrowIfNull(ipAddress, StringTable.StringEntry399());

			this.connection = Validator.ThrowIfNull(connection, StringTable.StringEntry400());

			byte[] addressBytes = this.ipAddress.GetAddressBytes();

			octet1 = addressBytes[0].ToString();
			octet2 = addressBytes[1].ToString();
			octet3 = addressBytes[2].ToString();
			octet4 = addressBytes[3].ToString();

			DeleteCommand = new RelayCommand<object>(DeleteNode);

			// Fetch stays enabled only while there is no Octet1 error (see CanFetch).
			FetchCommand = new AsyncRelayCommand(new Func<Task>(FetchAsync), CanFetch);

			FetchCancelCommand = new RelayCommand(CancelFetch);

			// Runs inside the base constructor, so the menu builder receives this node before any
			// derived constructor has run.
			ProvideMenuItems();

			// Every new node starts with a Version error, so HasError stays true until
			// UpdateErrorState accepts a licence.
			errors[nameof(Version)] = nameof(Version);
		}

		#region Public Properties

		public string ActivationID => License != null ? License.ActivationID.ToString() : string.Empty;

		public RelayCommand AddCommand { get; protected set; }

		public IEnumerable<IExternalNode> Children => children;

		public RelayCommand CreateCommand { get; protected set; }

		public ICommand DeleteCommand { get; protected set; }

		public ControlStatus DeleteStatus { get => _deleteStatus; set => SetProperty(ref _deleteStatus, value); }

		public string Error => string.Empty;

		public ICommand FetchCancelCommand { get; protected set; }

		public AsyncRelayCommand FetchCommand { get; protected set; }

		public ControlStatus FetchStatus { get => _fetchStatus; set => SetProperty(ref _fetchStatus, value); }

		/// <summary>
		/// True if this node or any direct child has an error. Each child's HasError in turn checks
		/// that child's own children.
		/// </summary>
		public bool HasError => errors.Any() || children.Any(child => child.HasError);

		public HostID HostID { get => hostId; protected set => SetProperty(ref hostId, value); }

		public IPAddress IPAddress => ipAddress;

		public ILicenseBase License
		{
			get => _license;
			protected set
			{
				// ActivationID, Name and Version are derived from License, so they are
				// re-announced only when the licence reference really changes.
				if (SetProperty(ref _license, value))
				{
					OnPropertyChanged(nameof(ActivationID));

					OnPropertyChanged(nameof(Name));

					OnPropertyChanged(nameof(Version));
				}
			}
		}

		public ObservableCollection<IMenuItemViewModel> MenuItems { get; } = new();

		public string Name => License != null ? License.Name.ToString() : string.Empty;

		public string Octet1
		{
			get => octet1;
			set
			{
				if (SetProperty(ref octet1, value))
				{
					// Rebuilds the address from all four strings. A value such as "256" in any
					// field leaves ipAddress null.
					ipAddress = IpAddress(octet1, octet2, octet3, octet4);

					// Notifies the tree after each real change so that validation can be re-run
					// across the nodes.
					nodeTree.ValidationPerformed();
				}
			}
		}

		public string Octet2
		{
			get => octet2;
			set
			{
				if (SetProperty(ref octet2, value))
				{
					ipAddress = IpAddress(octet1, octet2, octet3, octet4);

					nodeTree.ValidationPerformed();
				}
			}
		}

		public string Octet3
		{
			get => octet3;
			set
			{
				if (SetProperty(ref octet3, value))
				{
					ipAddress = IpAddress(octet1, octet2, octet3, octet4);

					nodeTree.ValidationPerformed();
				}
			}
		}

		public string Octet4
		{
			get => octet4;
			set
			{
				if (SetProperty(ref octet4, value))
				{
					ipAddress = IpAddress(octet1, octet2, octet3, octet4);

					nodeTree.ValidationPerformed();
				}
			}
		}

		public IExternalNode Parent { get; protected set; }

		public ControlStatus Status { get => _status; set => SetProperty(ref _status, value); }

		public string Version => License != null ? License.Version.ToString() : string.Empty;

		/// <summary>
		/// IDataErrorInfo lookup, where an empty string means the column has no error.
		/// </summary>
		public string this[string columnName] => errors.ContainsKey(columnName) ? errors[columnName] : string.Empty;

		public abstract ExternalNodeType Type { get; }

		#endregion Public Properties

		#region Public Methods

		public void AddChild(IExternalNode node)
		{
			Validator.ThrowIfNull(node, nameof(node));

			children.Add(node);

			// The child is registered both locally and with the tree, so it appears as a row and
			// counts toward HasError.
			nodeTree.AddChild(node);
		}

		public void Dispose()
		{
			// Children are disposed recursively before the list is cleared, and each child
			// disposes its own connection.
			foreach (var child in children)
			{
				child.Dispose();
			}

			children.Clear();

			// After Dispose the node is unusable; later calls that touch connection, nodeTree or
			// licenseService will hit null.
			connection.Dispose();
			connection = null;

			licenseService = null;
			_license = null;
			messageProcessor = null;
			nodeTree = null;
		}

		public virtual Task FetchAsync(CancellationToken cancellationToken = default)
		{
			return Task.CompletedTask;
		}

		public virtual Task FetchAsync()
		{
			return Task.CompletedTask;
		}

		public void Handle(ILicenseInfo licenseInfo)
		{
			License = Validator.ThrowIfNull(licenseInfo, nameof(licenseInfo));

			// A child's licence affects its siblings' and its parent's errors. The recompute
			// therefore starts at the parent, whose root branch revisits every child, this one
			// included.
			if (Parent != null)
			{
				Parent.UpdateErrorState();
			}
			else
			{
				UpdateErrorState();
			}

			// Lets the tree-level execute command re-check whether it can run now that this licence
			// arrived.
			nodeTree.DoExecuteCommand.NotifyCanExecuteChanged();
		}

		public void Handle(IExternalNode node)
		{
			Validator.ThrowIfNull(node, nameof(node));

			// Removes a child that requested deletion from both the local list and the tree, then
			// refreshes AddCommand's enabled state.
			children.Remove(node);

			nodeTree.RemoveChild(node);

			AddCommand.NotifyCanExecuteChanged();
		}

		public void Refresh()
		{
			// The address check runs first, then the licence checks. Both raise property changes
			// for bindings.
			UpdateFetchErrors();

			UpdateErrorState();
		}

		public void UpdateErrorState()
		{
			if (Parent == null)
			{
				// Root rule: it is an error to have no licence, to share the licence instance with
				// a child, or to have a part number that starts with none of partNumbers. For
				// example, the prefix "AB" accepts "AB-12".
				if (License == null || children.Any(child => child.License == License) || !partNumbers.Any(partNumber => License.PartNumber.Value.StartsWith(partNumber.Value)))
				{
					errors[nameof(Version)] = nameof(Version);
				}
				else
				{
					if (errors.ContainsKey(nameof(Version)))
					{
						errors.Remove(nameof(Version));
					}
				}

				// Children are re-checked as well, because a child's validity depends on the
				// root's licence.
				foreach (var child in children)
				{
					child.UpdateErrorState();
				}
			}
			else
			{
				// Child rule: it is an error to have no licence, to share the parent's instance,
				// or to share one with a sibling. Two children with the same licence therefore
				// both fail.
				if (License == null || Parent.License == License || Parent.Children.Where(child => child != this).Any(child => child.License == License))
				{
					errors[nameof(Version)] = nameof(Version);
				}
				else
				{
					if (errors.ContainsKey(nameof(Version)))
					{
						errors.Remove(nameof(Version));
					}
				}
			}

			// Raised every time so the Version cell re-reads the indexer even when the licence
			// itself did not change.
			OnPropertyChanged(nameof(Version));
		}

		public void UpdateFetchErrors()
		{
			// Whenever the tree rejects the address, the error is stored under Octet1 alone. That
			// key is the one CanFetch reads.
			if (nodeTree.HasValidUniqueAddress(this))
			{
				if (errors.ContainsKey(nameof(Octet1)))
				{
					errors.Remove(nameof(Octet1));
				}
			}
			else
			{
				errors[nameof(Octet1)] = nameof(Octet1);
			}

			OnPropertyChanged(nameof(Octet1));

			// Re-queries CanFetch so the fetch command follows the new Octet1 state.
			FetchCommand.NotifyCanExecuteChanged();
		}

		#endregion Public Methods

		#region Protected Methods

		protected void CancelFetch()
		{
			cancellationSource?.Cancel();
		}

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Returns null unless all four strings parse as bytes from 0 to 255. For example, "10",
		/// "0", "0", "300" gives null, and the &amp;&amp; chain stops at the first failure.
		/// </summary>
		private static IPAddress IpAddress(string octet1, string octet2, string octet3, string octet4)
		{
			IPAddress ipAddress = null;

			if (byte.TryParse(octet1, out byte address1) &&
				byte.TryParse(octet2, out byte address2) &&
				byte.TryParse(octet3, out byte address3) &&
				byte.TryParse(octet4, out byte address4))
			{
				ipAddress = new IPAddress(new[] { address1, address2, address3, address4 });
			}

			return ipAddress;
		}

		private bool CanFetch()
		{
			return !errors.ContainsKey(nameof(Octet1));
		}

		/// <summary>
		/// The argument must be a DeleteRequestType; anything else throws on the cast.
		/// </summary>
		private void DeleteNode(object arg)
		{
			// Request makes DeleteStatus visible, and Delete removes the node. Cancel and any
			// other value collapse it again.
			switch ((DeleteRequestType)arg)
			{
				case DeleteRequestType.Request:
					{
						DeleteStatus = ControlStatus.Visible;
						break;
					}
				case DeleteRequestType.Delete:
					{
						// A root removes its children's rows and its own row from the tree, then
						// clears its child list. A child instead asks its parent to remove it.
						if (Parent == null)
						{
							foreach (var child in children)
							{
								nodeTree.RemoveChild(child);
							}

							nodeTree.RemoveChild(this);

							children.Clear();
						}
						else
						{
							Parent.Handle(this);
						}

						break;
					}
				case DeleteRequestType.Cancel:
				default:
					{
						DeleteStatus = ControlStatus.Collapsed;
						break;
					}
			}
		}

		private void ProvideMenuItems()
		{
			// Clearing first means a repeated call replaces the items rather than appending to
			// them.
			MenuItems.Clear();

			foreach (var menuItem in LicenseMenuBuilder.BuildAvailableMenuItems(licenseService.LicenseInfos(), this))
			{
				MenuItems.Add(menuItem);
			}
		}

		#endregion Private Methods
	}
}
