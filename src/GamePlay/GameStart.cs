/*
 * Boot entry point: on Awake it initializes LevelMgr, then GameMgr, then starts the game.
 */
using CommonFramework.Runtime;
using GamePlay.Managers;
using UnityEngine;

namespace GamePlay
{
    public class GameStart : MonoBehaviour
    {
        void Awake()
        {
            LevelMgr.Instance.Init();
            GameMgr.Instance.Init();
            GameMgr.Instance.StartGame();
        }
    }
}
