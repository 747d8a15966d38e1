/*
 * Presents the LoRa device under its interface node. The constructor builds a tree node with a
 * fixed label, a WPF user-parameters view as the top control and a WPF variables editor as the
 * main content. Each view is hosted in an ElementHost and bound to the presenter passed in. The
 * constructor also registers a handler for DeviceVariablesChangedByOutsideEvent that
 * resynchronises the variables editor with the device model. ValidateData combines both
 * presenters' error states, and Dispose releases the hosts, the node and the event registration
 * once.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Windows.Threading;
using DomainTemplates;
using Nevron.UI.WinForm.Controls;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Domain.Events;
using Jalmenex.InterfaceLora.Infrastructure.Adapters;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using Jalmenex.InterfaceLora.Infrastructure.Details.Views;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Infrastructure.Details
{
    internal class LoraDeviceContainer : INodeContainer
    {
        private readonly TreeNodeEx _root;
        private readonly ElementHost _topView;
        private readonly ElementHost _mainView;
        private readonly INodeContainerContentPresenter _topViewPresenter;
        private readonly INodeContainerContentPresenter _mainViewPresenter;
        private readonly LoraDeviceModel _deviceModel;
        /// <summary>
        /// Holds the domain-event registration so that Dispose can release it.
        /// </summary>
        private readonly IDisposable _eventHandler;

        private bool _disposed;

        public LoraDeviceContainer(LoraDeviceModel deviceModel, UserParametersViewModel userParametersViewModel, VariablesEditorPresenter variableEditorPresenter)
        {
            _root = new TreeNodeEx(this, new NCommand[0]);
            _deviceModel = deviceModel;
            _topViewPresenter = userParametersViewModel;
            _mainViewPresenter = variableEditorPresenter;

            UpdateTreeNodeText();

            var topView = new UserParametersView()
            {
                DataContext = _topViewPresenter
            };

            _topView = new ElementHost()
            {
                Dock = DockStyle.Fill,
            };

            // The view is added to its host later through the dispatcher at Background priority.
            // Children.Add returns the index, which is why the delegate is a Func<int>.
            topView.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Func<int>(() => _topView.HostContainer.Children.Add(topView)));

            // The top host's height is 120 multiplied by the vertical DPI scale. For example, a
            // DpiScaleY of 1.5 gives 180 pixels, and the cast truncates any fraction.
            _topView.Height = (int)(120.0 * VisualTreeHelper.GetDpi(topView).DpiScaleY);

            var variablesEditorView = new VariablesEditorView()
            {
                DataContext = variableEditorPresenter
            };

            _mainView = new ElementHost()
            {
                Dock = DockStyle.Fill
            };

            variablesEditorView.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Func<int>(() => _mainView.HostContainer.Children.Add(variablesEditorView)));

            // The handler ignores the event's content and always resynchronises the whole editor
            // from the device model.
            _eventHandler = DomainEvents.RegisterHandler<DeviceVariablesChangedByOutsideEvent>(_ => variableEditorPresenter.SynchronizeWithDeviceModel());
        }

        public Control TopControl => _topView;

        public Control Content => _mainView;

        public void UpdateTreeNodeText()
        {
            _root.Text = Resources.UserSettingsNodeText;
        }

        /// <summary>
        /// After the model update, only the user-parameters presenter is refreshed; the variables
        /// editor is not touched here.
        /// </summary>
        public void UpdateModelFromParameters(out string error)
        {
            _deviceModel.UpdateByParameters(out error);
            _topViewPresenter.UpdateByModel();
        }

        public NTreeNode GetTreeNode()
        {
            return _root;
        }

        public IModelInfo GetModelInfo()
        {
            return _deviceModel;
        }

        public ValidationResult ValidateData()
        {
            // An error in either presenter fails validation with the same message.
            if (_topViewPresenter.HasError || _mainViewPresenter.HasError)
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

            // Each host's WPF children are cleared before the host is disposed, and hosts already
            // disposed are skipped.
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
            // The event registration is released together with the views. The flag is set after
            // it, so a repeated Dispose call does nothing.
            _eventHandler.Dispose();
            _disposed = true;
        }
    }
}
