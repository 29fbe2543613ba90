/*
 * Inspector-assigned button and sprite arrays for one list row; no logic.
 */
using UnityEngine;

public class DiaListItem : MonoBehaviour 
{
	public UIButton[]		BtnDia;
	public PackedSprite[]	Icon;
	public PackedSprite[]	Text;
	public PackedSprite[]	Selected;
}
