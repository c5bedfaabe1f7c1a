/*
 * Notice dialog styles Type1 to Type5 at 0–4, then TeamType at 5.
 */
using UnityEngine;


public enum NoticeDialogType
{
     Type1 = 0,
     Type2 = 1,
     Type3 = 2,
     Type4 = 3,
     Type5 = 4,

    TeamType = 5,
}
