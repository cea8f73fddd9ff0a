/*
 * Holds a character's numbered, named equipment group, built either empty or from an API record
 * whose equipment is resolved against the global item inventory.
 */
using UnityEngine;

public class EquipmentSet {
	public EquipmentSet() : base() {
		Equipment = new LANRIVEX.Utils.Equipment();
	}
	
	public EquipmentSet( LANRIVEX.Api.EquipmentSet equipmentSet ) : base() {
		CharacterId = (uint)equipmentSet.CharacterId;
		GroupNumber = (byte)equipmentSet.GroupNumber;
		Name = equipmentSet.Name;
		
		Equipment = new LANRIVEX.Utils.Equipment( equipmentSet.Equipment, G.ItemInventory.Inventory );
	}
	
	public uint CharacterId { get; set; }
	
	public byte GroupNumber { get; set; }
	
	public string Name { get; set; }
	
	public LANRIVEX.Utils.Equipment Equipment { get; set; }
	
	public static EquipmentSet Copy( EquipmentSet original ) {
		var copy = new EquipmentSet();
		
		copy.CharacterId = original.CharacterId;
		copy.GroupNumber = original.GroupNumber;
		copy.Name = original.Name;
		
		// A new Equipment instance is created and filled through Copy, so the copy and the
		// original never share one Equipment object.
		copy.Equipment = new LANRIVEX.Utils.Equipment();
		copy.Equipment.Copy( original.Equipment );
		
		return copy;
	}
}
