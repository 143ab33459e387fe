/*
 * Base view model for a page that lists external nodes, each with an IP address, and runs fetches
 * against them. RootNodes holds only top-level nodes, while ExternalNodes is the flat display list
 * with children placed after their parent. AddChild and RemoveChild keep both lists in step and
 * re-query command state. Address proposes a free address for a new node, and
 * HasValidUniqueAddress checks one. DoExecuteCommand fetches every root under one cancellation
 * source and, if all succeed, asks the license service for each distinct license found among the
 * children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using AboutBox;

using CommunityToolkit.Mvvm.Input;

using JaldeMex.BrandIdentity.Common.Localization;
using JaldeMex.BrandIdentity.Controls.StatusControl;

using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

using ValueObject = RENTEREN.LicenseManager.Licensing.DataTypes.ValueObject<string>;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
   internal abstract class ExternalNodeContext : PageViewModel, INodeViewModel, IDisposable
   {
      /// <summary>
      /// Caps both the number of root nodes (CanAdd) and how many successive candidates Address
      /// tries.
      /// </summary>
      private static readonly int NUMBER_OF_IP_ADDRESSES_TO_BE_FETCHED = 50;

      /// <summary>
      /// Order matters: Address starts its search from the last root's IP.
      /// </summary>
      protected readonly IList<IExternalNode> RootNodes = new List<IExternalNode>();

      /// <summary>
      /// Set only while DoExecuteAsync runs; DoCancel and DoExecuteNodeAsync read it, and the
      /// latter assumes it is not null.
      /// </summary>
      protected CancellationTokenSource? CancellationSource;

      private readonly ILicenseService licenseService;
      private ControlStatus status;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private readonly RelayCommand cancelCommand;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private readonly ObservableCollection<IExternalNode> externalNodes = new();

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private AsyncRelayCommand doExecuteCommand;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private AsyncRelayCommand fetchAllCommand;

      protected ExternalNodeContext (ILicenseService licenseService, IMessageProcessor messageProcessor) : base (licenseService, messageProcessor)
      {
         this.licenseService = Validator.ThrowIfNull (licenseService, nameof (licenseService));
         this.fetchAllCommand = new AsyncRelayCommand (this.DoFetchAllAsync);
         // CanDoExecute gates execution and is re-queried whenever AddChild, RemoveChild or
         // Refresh calls NotifyCanExecuteChanged.
         this.doExecuteCommand = new AsyncRelayCommand (this.DoExecuteAsync, this.CanDoExecute);
         this.cancelCommand = new RelayCommand (this.DoCancel);
      }

      public bool CanAdd => this.RootNodes.Count < ExternalNodeContext.NUMBER_OF_IP_ADDRESSES_TO_BE_FETCHED;

      public RelayCommand DoExecuteCancelCommand => this.cancelCommand;

      public AsyncRelayCommand DoExecuteCommand
      {
         get => this.doExecuteCommand;
         protected set => this.doExecuteCommand = value;
      }

      public ObservableCollection<IExternalNode> ExternalNodes => this.externalNodes;

      public AsyncRelayCommand FetchAllCommand
      {
         get => this.fetchAllCommand;
         protected set => this.fetchAllCommand = value;
      }

      public ControlStatus Status
      {
         get => this.status;
         set => this.SetProperty (ref this.status, value, nameof (Status));
      }

      public void AddChild (IExternalNode node)
      {
         _ = Validator.ThrowIfNull (node, nameof (node));

         var parent = node.Parent;
         // Root nodes go just before the current last display entry, so the list must already hold
         // at least one entry or Insert throws.
         if (parent == null)
         {
            this.RootNodes.Add (node);
            var index = this.ExternalNodes.Count - 1;

            this.ExternalNodes.Insert (index, node);
         }
         else
         {
            // A child goes at the parent's index plus the parent's child count, for example parent
            // at index 3 with 2 children gives index 5.
            var index = this.ExternalNodes.IndexOf (parent) + parent.Children.Count();

            this.ExternalNodes.Insert (index, node);
         }

         this.DoExecuteCommand.NotifyCanExecuteChanged();

         // Expects an entry of type Create in the list, otherwise the lookup yields null and the
         // call throws.
         this.ExternalNodes.FirstOrDefault (each => each.Type == ExternalNodeType.Create).CreateCommand.NotifyCanExecuteChanged();
      }

      public IPAddress Address()
      {
         var result = this.RootNodes.Select (each => each.IPAddress).LastOrDefault() ?? new IPAddress (0);

         foreach (var _ in Enumerable.Range (0, NUMBER_OF_IP_ADDRESSES_TO_BE_FETCHED))
         {
            if (!result.IsLoopbackAddress() && !result.IsLocalMachineAddress() && !result.IsAssignedToAnyNode (this.RootNodes))
            {
               break;
            }

            // increment the ip
            var bytes = BitConverter.GetBytes (BitConverter.ToUInt32 (result.GetAddressBytes().Reverse().ToArray(), 0) + 1);

            result = new IPAddress (bytes.Reverse().ToArray());
         }

         // If all 50 checks fail, the last incremented candidate is returned without being
         // checked.
         return result;
      }

      public void Dispose()
      {
         // Only root nodes are disposed here, and then both lists are emptied.
         foreach (var each in this.RootNodes)
         {
            each.Dispose();
         }

         this.RootNodes.Clear();
         this.ExternalNodes.Clear();
      }

      public void RemoveChild (IExternalNode node)
      {
         _ = Validator.ThrowIfNull (node, nameof (node));

         _ = this.RootNodes.Remove (node);
         _ = this.ExternalNodes.Remove (node);

         this.Refresh();

         this.ExternalNodes.FirstOrDefault (each => each.Type == ExternalNodeType.Create).CreateCommand.NotifyCanExecuteChanged();
      }

      public void Refresh()
      {
         foreach (var each in this.RootNodes)
         {
            each.Refresh();
         }

         this.DoExecuteCommand.NotifyCanExecuteChanged();
      }

      public bool HasValidUniqueAddress (IExternalNode node)
      {
         var result = false;
         // A node with no address is never valid.
         var ip = node.IPAddress;
         var nodeIsValid = ip != null;
         if (nodeIsValid)
         {
            var isValidIp = !ip.IsLoopbackAddress() && !ip.IsLocalMachineAddress();
            // The node itself is excluded so it is not counted as its own duplicate.
            var ipIsUnique = !ip.IsAssignedToAnyNode (this.RootNodes.Where (each => each != node));

            result = isValidIp && ipIsUnique;
         }

         return result;
      }

      public void ValidationPerformed()
      {
         foreach (var each in this.RootNodes)
         {
            each.UpdateFetchErrors();
         }
      }

      private async Task DoExecuteAsync()
      {
         // A fresh source per run is stored in the field so DoCancel and every node fetch share
         // its token.
         var cancellationSource = this.CancellationSource = new CancellationTokenSource();

         try
         {
            this.Status = ControlStatus.Busy;
            await Task.WhenAll (this.RootNodes.Select (this.DoExecuteNodeAsync));
            // Licenses are looked up only when every root reports Success; any other root status
            // sets the page to Error.
            if (this.RootNodes.All (each => each.Status == ControlStatus.Success))
            {
               this.Status = ControlStatus.Success;
               await this.FetchMissingLicensesAsync();
            }
            else
            {
               this.Status = ControlStatus.Error;
            }
         }
         finally
         {
            // The field is cleared with the source disposed, so a later Cancel does nothing.
            this.CancellationSource = null;
            cancellationSource.Dispose();
         }
      }

      private void DoCancel()
      {
         this.CancellationSource?.Cancel();
      }

      private async Task DoFetchAllAsync()
      {
         // Roots that already fetched successfully are skipped, and the rest fetch concurrently
         // without a cancellation token.
         await Task.WhenAll (this.RootNodes.Where (each => each.FetchStatus != ControlStatus.Success).Select (each => each.FetchAsync()));
      }

      private async Task FetchMissingLicensesAsync()
      {
         // Distinct relies on the license type's equality, so a license shared by several children
         // is requested once; the returned infos are discarded.
         var fetchLicenseTasks = this.RootNodes
            .SelectMany (each => each.Children)
            .Select (each => each.License)
            .Distinct()
            .Select (this.GetMissingLicenseAsync);

         _ = await Task.WhenAll (fetchLicenseTasks);
      }

      /// <summary>
      /// False when there are no roots or while any root reports an error.
      /// </summary>
      private bool CanDoExecute() => this.RootNodes.Any() && this.RootNodes.All (each => !each.HasError);

      private Task DoExecuteNodeAsync (IExternalNode node) => node.FetchAsync (this.CancellationSource!.Token);

      private Task<ILicenseInfo> GetMissingLicenseAsync (ILicenseBase license) => this.licenseService.GetLicenseInfo (license.ActivationID);
   }
}
