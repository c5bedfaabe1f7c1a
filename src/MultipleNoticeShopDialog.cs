/*
 * Declares a dialog type that adds nothing to DialogComponent.
 */
using UnityEngine;

public class MultipleNoticeShopDialog : DialogComponent
{
}
