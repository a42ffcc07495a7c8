/*
 * Registers one instance of each module type, in build menu order.
 */
namespace Planetbase
{
	/// <summary>
	/// Builds the registry of module kinds that TypeList lookups search. Each add call constructs
	/// its kind once, and the ModuleType base constructor loads that kind's icon, so building this
	/// list loads every listed module icon.
	/// </summary>
	public class ModuleTypeList : TypeList<ModuleType, ModuleTypeList>
	{
		public ModuleTypeList()
		{
			add(new ModuleTypeAirlock());
			add(new ModuleTypeOxygenGenerator());
			add(new ModuleTypeWaterExtractor());
			add(new ModuleTypeSolarPanel());
			add(new ModuleTypeWindTurbine());
			add(new ModuleTypePowerCollector());
			add(new ModuleTypeWaterTank());
			add(new ModuleTypeStorage());
			add(new ModuleTypeMine());
			add(new ModuleTypeProcessingPlant());
			add(new ModuleTypeCabin());
			add(new ModuleTypeCanteen());
			add(new ModuleTypeBiodome());
			add(new ModuleTypeSickBay());
			add(new ModuleTypeLandingPad());
			add(new ModuleTypeRadioAntenna());
			add(new ModuleTypeTelescope());
			add(new ModuleTypeAntiMeteorLaser());
		}
	}
}
