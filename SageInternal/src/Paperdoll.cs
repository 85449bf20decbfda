/*
 * Rebuilds the paperdoll model's equipment from the player's current inventory data, changing only
 * the pieces that differ. UpdateEquipment snapshots the model's previous data and reinitialises
 * its inventory from a copy of the player's data. It then runs the same check for each of the five
 * equipment slots. A piece is created when its prefab differs from the snapshot, replacing any
 * existing object, and the object is destroyed when the slot is now empty.
 */
using UnityEngine;

public class Paperdoll : AnimatedProp {
	[SerializeField]
	private Inventory m_inventory;

	public void UpdateEquipment() {
		// The snapshot must be taken before Init; otherwise each check would compare the new data
		// with itself and never rebuild a piece.
		Inventory.Data oldData = new Inventory.Data(m_inventory.InventoryData);
		m_inventory.Init(new Inventory.Data(Player.Instance.InventoryData));
		CheckWeapon(m_inventory, oldData);
		CheckShield(m_inventory, oldData);
		CheckArmour(m_inventory, oldData);
		CheckHelm(m_inventory, oldData);
		CheckGloves(m_inventory, oldData);
	}

	/// <summary>
	/// All five checks follow this pattern. A slot whose prefab matches the snapshot keeps its
	/// existing object and creates nothing. A different prefab destroys the current object, if any,
	/// and creates a new one. An emptied slot destroys whatever object is left.
	/// </summary>
	private void CheckWeapon(Inventory a_inventory, Inventory.Data a_oldData) {
		if(a_inventory.InventoryData.Weapon != null) {
			if(a_oldData == null || !a_inventory.InventoryData.Weapon.ComparePrefab(a_oldData.Weapon)) {
				if(m_inventory.Weapon != null) {
					Destroy(a_inventory.Weapon.gameObject);
				}
				a_inventory.CreateWeapon();
			}
		} else {
			if(a_inventory.Weapon != null) {
				Destroy(a_inventory.Weapon.gameObject);
			}
		}
	}

	private void CheckShield(Inventory a_inventory, Inventory.Data a_oldData) {
		if(a_inventory.InventoryData.Shield != null) {
			if(a_oldData == null || !a_inventory.InventoryData.Shield.ComparePrefab(a_oldData.Shield)) {
				if(m_inventory.Shield != null) {
					Destroy(a_inventory.Shield.gameObject);
				}
				a_inventory.CreateShield();
			}
		} else {
			if(a_inventory.Shield != null) {
				Destroy(a_inventory.Shield.gameObject);
			}
		}
	}

	private void CheckArmour(Inventory a_inventory, Inventory.Data a_oldData) {
		if(a_inventory.InventoryData.Armour != null) {
			if(a_oldData == null || !a_inventory.InventoryData.Armour.ComparePrefab(a_oldData.Armour)) {
				if(m_inventory.Armour != null) {
					Destroy(a_inventory.Armour.gameObject);
				}
				a_inventory.CreateArmour();
			}
		} else {
			if(a_inventory.Armour != null) {
				Destroy(a_inventory.Armour.gameObject);
			}
		}
	}

	private void CheckHelm(Inventory a_inventory, Inventory.Data a_oldData) {
		if(a_inventory.InventoryData.Helm != null) {
			if(a_oldData == null || !a_inventory.InventoryData.Helm.ComparePrefab(a_oldData.Helm)) {
				if(m_inventory.Helm != null) {
					Destroy(a_inventory.Helm.gameObject);
				}
				a_inventory.CreateHelm();
			}
		} else {
			if(a_inventory.Helm != null) {
				Destroy(a_inventory.Helm.gameObject);
			}
		}
	}

	private void CheckGloves(Inventory a_inventory, Inventory.Data a_oldData) {
		if(a_inventory.InventoryData.Gloves != null) {
			if(a_oldData == null || !a_inventory.InventoryData.Gloves.ComparePrefab(a_oldData.Gloves)) {
				if(m_inventory.Gloves != null) {
					Destroy(a_inventory.Gloves.gameObject);
				}
				a_inventory.CreateGloves();
			}
		} else {
			if(a_inventory.Gloves != null) {
				Destroy(a_inventory.Gloves.gameObject);
			}
		}
	}
}
