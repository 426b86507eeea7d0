/*
 * Plays the main menu clip on the AudioSource of this same object, replacing whatever clip that
 * source held.
 */
using UnityEngine;

// 主摄像机上的游戏音乐脚本
public class mellaria_gameMusic : MonoBehaviour
{
    public AudioClip backgroundMusic_mainMenu;     // 主菜单背景音乐

    // 在摄像机的音源上播放主菜单背景音乐
    public void backgroundMusic_mainMenu_play() {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = backgroundMusic_mainMenu;
        audioSource.Play();
    }
}
