/*
 * Presents one LoRa interface in the host's tree and editor panes. The constructor builds a tree
 * node labelled from the model's slot, a header control from the shared factory, and a WPF
 * network-parameters view bound to a validating view model; each view is wrapped in an ElementHost
 * for WinForms. Edits flow back through UpdateModelFromParameters, which pushes the parameters
 * into the model and then refreshes the view model. ValidateData reports the view model's error
 * state. Dispose tears down the hosts and the node once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Nevron.UI.WinForm.Controls;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Infrastructure.Adapters;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using Jalmenex.InterfaceLora.Infrastructure.Details.Views;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Properties;


namespace Jalmenex.InterfaceLora.Infrastructure.Details
{
    internal sealed class InterfaceLoraContainer : INodeContainer, IDeviceInterfaceNodeContainer
    {
        private readonly TreeNodeEx _root;
        private readonly ElementHost _topView;
        private readonly ElementHost _mainView;
        private readonly INodeContainerContentPresenter _mainViewPresenter;
        private readonly InterfaceLoraModel _interfaceModel;

        private bool _disposed;

        public InterfaceLoraContainer(IModuleHost host, InterfaceLoraModel interfaceModel, ParametersDescriptionViewFactory headerFactory, bool isSlotNumberFixed)
        {
            IsSlotNumberFixed = isSlotNumberFixed;
            // The node starts with no commands of its own. The host's context commands are
            // appended at the end of the constructor, after the node text has been set.
            _root = new TreeNodeEx(this, new NCommand[0]);
            _interfaceModel = interfaceModel;

            UpdateTreeNodeText();

            _topView = headerFactory.CreateView(Resources.NetParameters);

            // The four validators are passed to the view model in a fixed order. The first
            // combines a hex validator with a range check from 1 to uint.MaxValue, so zero falls
            // outside its range.
            _mainViewPresenter = new NetworkParametersViewModel(interfaceModel, new CompositeValidator<string>(new HexValueValidator(32), new HexValueRangeValidator(1u, uint.MaxValue)), new UshortValueValidator(0, ushort.MaxValue), new HexValueValidator(64), new HexValueValidator(128));
            var networkSettingsView = new NetworkParametersView()
            {
                DataContext = _mainViewPresenter
            };

            _mainView = new ElementHost()
            {
                Dock = DockStyle.Fill
            };

            // The view is added to the host through its dispatcher at Background priority, so the
            // insertion runs later instead of during construction. Children.Add returns the new
            // index, which is why the delegate is a Func<int>.
            networkSettingsView.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Func<int>(() => _mainView.HostContainer.Children.Add(networkSettingsView)));

            _root.ContextCommands.AddRange(host.GetContextCommands(_root));
        }

        public Control TopControl => _topView;

        public Control Content => _mainView;

        public void UpdateTreeNodeText()
        {
            // The model's slot number is shown one-based, so slot 0 appears as 1 and slot 3 as 4.
            _root.Text = string.Format(Resources.InterfaceNodeText, Resources.InterfaceType, _interfaceModel.SlotNumber + 1);
        }

        /// <summary>
        /// The model is updated first so that the view model's refresh afterwards reads the new
        /// values. The error argument receives the model's message.
        /// </summary>
        public void UpdateModelFromParameters(out string error)
        {
            _interfaceModel.UpdateByParameters(out error);
            _mainViewPresenter.UpdateByModel();
        }

        public NTreeNode GetTreeNode() => _root;

        public IModelInfo GetModelInfo() => _interfaceModel;

        public ValidationResult ValidateData()
        {
            // Validation fails with a single generic message whenever the view model reports any
            // error.
            if (_mainViewPresenter.HasError)
            {
                return new ValidationResult(Resources.ShouldFixParameterValues);
            }

            return ValidationResult.Success;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Each host's WPF children are cleared before the host is disposed. The IsDisposed
            // check skips a host that was already disposed elsewhere.
            if (!_topView.IsDisposed)
            {
                _topView.HostContainer.Children.Clear();
                _topView.Dispose();
            }

            if (!_mainView.IsDisposed)
            {
                _mainView.HostContainer.Children.Clear();
                _mainView.Dispose();
            }

            _root.Dispose();
            // Setting the flag last makes any later Dispose call return at once.
            _disposed = true;
        }

        public int SlotNumber => _interfaceModel.SlotNumber;

        public bool IsSlotNumberFixed { get; }

        public void NotifyOnSlotOccupied(int slotNumber)
        {
        }

        public void NotifyOnSlotReleased(int slotNumber)
        {
        }
    }
}
