using System;
using UnityEngine;

/// <summary>
/// Chat panel inside the friend list; size and mute state are taken from the FriendList.
/// </summary>
public class ChatWindow : MonoBehaviour
{
    public UITextList textList;//список сообщений
    public CustomChatInput chatInput;//поле ввода
    public Transform titleBar; //заголовок
    public Transform windowBg; //фон окна
    public Transform InputBg; //область ввода
    public Transform InputText; //текст
    public Transform ChatLog; //стандартная надпись
    public Transform DarkBg; //задник
    public AudioClip sendSound;
    public AudioClip newMessageSound;

    internal FriendList friendList;
    public int padding = 10; //отступ от краев
    private bool joined; //уже был в чате?

    //инициализация окна
    private void Awake ()
    {
        ChatLog.GetComponent<UILabel>().text = Localization.Localize("ChatTutorial"); //текст в пустом поле
    }

    //проигрывание звука
    internal void PlaySound(SoundType soundType)
    {
        // Requires SetFriendList to have run first; the mute flag lives on the friend list.
        if (!friendList.muted)
        {
            switch (soundType)
            {
                case SoundType.Send:
                    NGUITools.PlaySound(sendSound);
                    break;

                case SoundType.Recieve:
                    NGUITools.PlaySound(newMessageSound);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("soundType");
            }
        }
    }


    /// <summary>
    /// A null argument keeps the previous friend list instead of clearing it.
    /// </summary>
    internal void SetFriendList(FriendList friends)
    {
        if (friends != null)
        {
            friendList = friends;
        }
    }


    /// <summary>
    /// On the world map the chat uses the raw screen width; elsewhere it is divided by resizeKoef.
    /// </summary>
    internal void Resize()
    {
        int width = (int)(GuiBase.screenWidth / GuiBase.resizeKoef);
        if (friendList.worldMap != null)
            width = (int) GuiBase.screenWidth;
        friendList.windowWidth = width;

        transform.localPosition = new Vector3(0, 0, 0);

        windowBg.localScale = new Vector2(friendList.windowWidth, friendList.windowHeight);

        // 44 is the input strip height; the message area and dark background use windowHeight
        // minus it.
        InputBg.localScale = new Vector2(friendList.windowWidth, 44);

        //ширина текста в поле ввода
        InputText.GetComponent<UILabel>().lineWidth = friendList.windowWidth - padding*2;

        //поле ввода
        var chatInputCollider = chatInput.GetComponent<BoxCollider>();
        chatInputCollider.size = new Vector2(friendList.windowWidth, 44);
        // Centres are half the size so the colliders grow from their bottom-left corner; the
        // message collider sits above the 44-unit input.
        chatInputCollider.center = new Vector2(chatInputCollider.size.x / 2, chatInputCollider.size.y / 2);

        //список сообщений
        var messageCollider = textList.GetComponent<BoxCollider>();
        messageCollider.size = new Vector2(friendList.windowWidth, friendList.windowHeight - chatInputCollider.size.y);
        messageCollider.center = new Vector2(messageCollider.size.x / 2,
            messageCollider.size.y / 2 + chatInputCollider.size.y);

        //прямоугольничек подкладки
        DarkBg.localScale = new Vector2(friendList.windowWidth, friendList.windowHeight - 44);

        ChatLog.GetComponent<UILabel>().lineWidth = friendList.windowWidth - padding * 2;

        // Message list height tracks its collider so text does not spill over the input field.
        textList.maxHeight = messageCollider.size.y;
        textList.maxWidth = friendList.windowWidth - padding*2;
    }

    //присоединиться к чату
    public void Join(string nickname)
    {
        // Joining twice is ignored with a log entry instead of rejoining under another nickname.
        if (!joined)
        {
            chatInput.Join(nickname);
            joined = true;
        }
        else Debug.Log("Already Join chat!");
    }

    public enum SoundType
    {
        Send,
        Recieve
    }
}
