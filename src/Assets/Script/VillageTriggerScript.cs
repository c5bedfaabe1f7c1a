/*
 * Trigger volume for village scenes that reacts only to the local player's creature. BattleZone
 * and Village send a stand packet with the current position and facing, then load their level.
 * CampFire raises the player's camp-fire event once the trigger has existed for more than 1
 * second. GuildZone and MarketPlace show a timed notice from the dialog table.
 */
using Assets.Script.Engine;
 using ServerLibrary.Packets;
 using UnityEngine;

namespace Assets.Script
{
     public class VillageTriggerScript : MonoBehaviour
     {
          public VillageTriggerType m_triggetType;
          public int m_dialogID;
          /// <summary>
          /// Counts engine delta time from the first frame and is never reset.
          /// </summary>
          private float m_elapsedTime;
          
          private void Start()
          {
          }

          private void Update()
          {
               this.m_elapsedTime += Assets.Script.Engine.Engine.Instance.DeltaTime;
          }

          private void OnTriggerEnter(Collider other)
          {
               // CharacterController is a Collider subclass; entries by a CharacterController
               // collider are ignored, so only the creature's other colliders count.
               if ((other as CharacterController) == null)
               {
                    if (other.CompareTag("Creature"))
                    {
                         CreatureScript script = other.GetComponent<CreatureScript>();
                         // Other users' creatures also pass the tag check but are filtered out by
                         // IsMySelf.
                         if (!Util.IsNull(script) && script.IsMySelf)
                         {
                              switch (this.m_triggetType)
                              {
                                   case VillageTriggerType.BattleZone:
                                        script.SendPacket(new StandPacket(script.NetID, script.Position, script.RotationY));
                                        Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_training_ground_R", true);
                                        break;

                                   case VillageTriggerType.CampFire:
                                        // A player placed inside a camp-fire trigger when the
                                        // scene loads isn't prompted until more than 1 second has
                                        // passed.
                                        if (this.m_elapsedTime > 1f)
                                        {
                                             script.OnVillageCampFireEnter();
                                        }
                                        break;

                                   case VillageTriggerType.GuildZone:
                                        this.ShowDialog();
                                        break;

                                   case VillageTriggerType.MarketPlace:
                                        this.ShowDialog();
                                        break;

                                   case VillageTriggerType.Village:
                                        script.SendPacket(new StandPacket(script.NetID, script.Position, script.RotationY));
                                        Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
                                        break;
                              }
                         }
                    }
               }
          }

          /// <summary>
          /// An unknown m_dialogID shows nothing; otherwise the entry's description appears as a
          /// notice that closes on a 1.5 second timer.
          /// </summary>
          private void ShowDialog()
          {
               DialogTable.DialogInfo info = DialogTable.Get(this.m_dialogID);
               if (info != null)
               {
                    Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(true, info.Desc, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
               }
          }
     }
}
