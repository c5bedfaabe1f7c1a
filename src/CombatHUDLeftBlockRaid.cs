/*
 * Shows one progress bar per party member in the raid HUD. All bars start hidden, and a bar
 * appears once SetPartyData fills its index.
 */
using UnityEngine;

public class CombatHUDLeftBlockRaid : CombatHUDLeftBlockBase
{
  public PartyProgressBar[] partyProgressBars;

  protected override void Start()
  {
    for (int i = 0; i < partyProgressBars.Length; i++)
      partyProgressBars[i].gameObject.SetActive(false);
  }

  public void SetPartyData(int _rendererIndex, ServerLibrary.Packets.NetID uniqueID, bool _visible, bool isMySelf, bool isTarget, int rank, int _jobType, int level, string _characterName, float _hpValue, int _damage, ServerLibrary.Packets.ElementalType _elementalType, System.Action<int> partyCharacterButtonClick)
  {
    // Indexes past the last bar are ignored.
    if (_rendererIndex >= partyProgressBars.Length)
      return;

    // Passes the raw NetID value on; the bar is shown only after its data is set.
    partyProgressBars[_rendererIndex].SetPartyData(_visible, isMySelf, isTarget, rank, uniqueID.RawValue, _jobType, level, _characterName, _hpValue, _damage, _elementalType, partyCharacterButtonClick);
    partyProgressBars[_rendererIndex].gameObject.SetActive(true);
  }
}
