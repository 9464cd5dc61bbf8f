/*
 * Puts a character's nails into a starting state. Init stores the character and its nail control,
 * gives nails 1 to 5 a fresh shape item each, and strips patterns, rings and accessories. Init
 * must run before RemoveAccessory, which reads the stored nail control.
 */
using UnityEngine;

public class NailInitControl : MonoBehaviour
{
	private CCNailControl m_NailControl;
	private CCCharacterControl m_Character;

	public void Init(CCCharacterControl character)
	{
		m_Character = character;
        m_NailControl = character.Dress.NailControl;
		
		InitShape();
		RemovePattern();
		RemoveRing();
		RemoveAccessory();
	}

	private void InitShape()
	{
		for (int i = 1; i <= 5; ++i)
		{
			NailItemTag item = NailItemTag.CreateItemTag(NailCategory.Shape, i, 1, m_NailControl.transform);
            m_Character.Dress.BindDress(item.gameObject);
            m_NailControl.RemoveItem(NailCategory.Shape, i);
            m_NailControl.AddItem(item);
		}
	}

    private void RemovePattern()
    {
        for (int i = 1; i <= 5; ++i)
        {
            m_NailControl.RemovePattern(i);
        }
    }

	private void RemoveRing()
	{
		for (int i = 1; i <= 5; ++i)
		{
			// Rings and accessories are cleared at indices 1 to 10, two per pass: i and i + 5.
			m_NailControl.RemoveItem(NailCategory.Ring, i);
			m_NailControl.RemoveItem(NailCategory.Ring, i + 5);
		}
	}

	public void RemoveAccessory()
	{
		for (int i = 1; i <= 5; ++i)
		{
			m_NailControl.RemoveItem(NailCategory.Accessory, i);
			m_NailControl.RemoveItem(NailCategory.Accessory, i + 5);
		}
	}
}
