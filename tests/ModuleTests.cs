/*
 * Tests the LoRa interface module: the factory building it from a LoRa description, default
 * interfaces taking host slots, and a model made from a device slot receiving its device once its
 * node container is created.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.BoundaryObjects;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Details;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay.Series200;
using Stubs;

namespace Jalmenex.InterfaceLora.Tests;

public class ModuleTests {
	[Fact]
	public void Factory_CreatesModuleFromLoraDescription_AndRefusesAnyOther() {
		var plugin = new Plugin();

		Assert.Equal(Resources.InterfaceType, plugin.Module.GetTypeName());
		Assert.NotNull(plugin.Module.GetIcon());
		Assert.True(plugin.Module.CanAdd);
		Assert.False(plugin.Module.CanRemove);
		Assert.True(plugin.Module.ShouldAddByDefault);
		Assert.False(plugin.Module.HasFixedSlotNumber);
		Assert.Equal(3u, plugin.Module.FixedSlotNumber);
		Assert.Throws<ArgumentException>(() => plugin.Factory.CreateInterfaceModule(new BaseInterfaceDescription(), plugin.Host));
	}

	[Fact]
	public void CreateDefaultInterface_TakesFreeSlotsWithTheDeviceAsChild_UntilNoSlotIsLeft() {
		var plugin = new Plugin(slotCount: 2);

		var (first, firstDevice) = plugin.AddInterface();
		var (second, secondDevice) = plugin.AddInterface();
		plugin.Module.CreateDefaultInterface();

		Assert.Equal(0, first.SlotNumber);
		Assert.Equal(1, second.SlotNumber);
		// Slot 0 is shown as LoRa 1.
		Assert.Equal("LoRa 1", first.ToString());
		Assert.Same(first, firstDevice.ParentModelInfo);
		// NotifyOnPowerFail starts true for a description with CanNotifyOnPowerLoss set.
		Assert.True(first.NetworkParameters.NotifyOnPowerFail);
		Assert.Equal(new IModelInfo[] { first, second }, plugin.Host.Interfaces);
		Assert.Equal(new IModelInfo[] { firstDevice, secondDevice }, plugin.Host.Devices);
		Assert.Single(plugin.Host.Messages);
	}

	[Fact]
	public void CreateDefaultInterface_UsesTheFixedSlotWithoutAskingTheHost() {
		var plugin = new Plugin(slotCount: 0, Plugin.CreateDescription(hasFixedSlotNumber: true));

		var (model, _) = plugin.AddInterface();

		Assert.Equal(3, model.SlotNumber);
		Assert.Empty(plugin.Host.Messages);
	}

	[Fact]
	public void CreateModel_TakesTheDeviceSlot_AndItsNodeContainerAddsTheDevice() {
		var host = new HostStandIn(4);
		var containers = new TreeOnlyContainerFactory();
		var module = new InterfaceLoraModule(Plugin.CreateDescription(), host, containers, containers, new InterfaceLoraModelFactory());

		var model = (InterfaceLoraModel)module.CreateModel(new DeviceInfo { SlotNumber = 2 });
		Assert.Equal(2, model.SlotNumber);
		Assert.Empty(model.GetModelChildren());

		var node = module.CreateNodeContainer(model).GetTreeNode();

		var device = Assert.IsType<LoraDeviceModel>(Assert.Single(model.GetModelChildren()));
		Assert.Same(model, Assert.Single(host.Interfaces));
		Assert.Same(device, ((TreeNodeEx)Assert.Single(node.Nodes)).Container.GetModelInfo());
		Assert.True(node.IsExpanded);
		Assert.True(model.IsModified);
	}
}
