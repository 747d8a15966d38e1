/*
 * Builds the object graph for one Lora device node and returns it inside a LoraDeviceContainer.
 * The model's services, presenters and view models are created here and wired together by hand.
 * One address pool and one name generator are shared by the services that create variables, so
 * added and replicated variables draw on the same state. Each call yields a new, separate graph.
 */
using System;
using Jalmenex.InterfaceLora.Application;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;

namespace Jalmenex.InterfaceLora.Infrastructure.Details;

public class LoraDeviceContainerFactory : INodeContainerFactory
{
    public INodeContainer CreateNodeContainer(IModelInfo model, IModuleHost host)
    {
        // Any model that is not a LoraDeviceModel, null included, ends in ArgumentNullException.
        if (model is not LoraDeviceModel loraDeviceModel)
            throw new ArgumentNullException(nameof(model));

        // The host must implement IModuleInterfaceHost; any other host, or null, throws.
        var hostInterface = host as IModuleInterfaceHost
                            ?? throw new ArgumentNullException(nameof(host));

        var addressPool = new RegisterAddressPool();
        var variableNameGenerator = new VariableNameGenerator();

        var addNewVariableService =
            new AddNewVariableService(loraDeviceModel, addressPool, variableNameGenerator, hostInterface);

        var deleteVariableService = new DeleteVariableService(loraDeviceModel, hostInterface);

        // Replication gets its user input through ShowReplicateFormService, which shows a modal
        // dialog.
        var replicateVariableService = new ReplicateVariableService(loraDeviceModel, addressPool,
            variableNameGenerator, hostInterface,
            new ShowReplicateFormService());

        // Mode changes use the same name generator as the add and replicate services.
        var changeVariableModeService = new ChangeVariableModeService(loraDeviceModel, variableNameGenerator);
        var changeVariableTypeService = new ChangeVariableTypeService(loraDeviceModel, hostInterface);
        var changeVariableService = new ChangeVariableService(loraDeviceModel, hostInterface);

        var validateDeviceVariablesService = new ValidateDeviceVariablesService();
        var variablePresenter = new VariablePresenter(loraDeviceModel, changeVariableModeService,
            changeVariableTypeService);
        var variablesEditorPresenter = new VariablesEditorPresenter(loraDeviceModel,
            addNewVariableService,
            deleteVariableService,
            replicateVariableService,
            validateDeviceVariablesService,
            variablePresenter);


        // The two validators accept the ranges 0 to 65535 and 0 to 255.
        var userParametersViewModel = new UserParametersViewModel(loraDeviceModel,
            changeVariableService,
            new UshortValueValidator(0, ushort.MaxValue), 
            new UshortValueValidator(0, byte.MaxValue));
        
        return new LoraDeviceContainer(loraDeviceModel, userParametersViewModel, variablesEditorPresenter);
    }
}
