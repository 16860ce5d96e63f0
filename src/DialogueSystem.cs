/*
 * Plays a DialogueData asset in a UI panel, one entry at a time. SetDialogueData resets the index
 * and shows entry 0. Each panel click either finishes the line being typed or moves to the next
 * entry; past the last entry OnDialogueEnd fires and the panel hides. ShowDialogueEntry sets
 * portraits, name, highlight, sound and an animation, then starts the TypeText coroutine, whose
 * isTyping flag and handle the click and skip handlers share.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogueSystem : MonoBehaviour
{
    [SerializeField] private DialogueData _dialogueData; // Данные диалога
    [SerializeField] private TextMeshProUGUI _dialogueText; // Текст
    [SerializeField] private TextMeshProUGUI _dialogueTextName; // Имя

    [SerializeField] private Image _dialogueImageLeft; // Картинка левого собеседника
    [SerializeField] private Image _dialogueImageRight; // Картинка правого собеседника
    [SerializeField] private float _typingSpeed = 0.05f; // Скорость печати текста
    [SerializeField] private AudioSource _audioSource; // Источник звука

    [SerializeField] private GameObject _dialoguePanel; // Панель диалога

    /// <summary>
    /// Index into _dialogueData.entries of the line on screen; set to 0 by SetDialogueData and
    /// advanced by clicks.
    /// </summary>
    private int currentEntryIndex = 0; // Текущая реплика
    private bool isTyping = false; // Флаг печати текста
    private Coroutine typingCoroutine; // Корутина печати текста

    public UnityEvent OnDialogueEnd;

    // Обработчик клика по панели диалога
    public void OnDialoguePanelClicked()
    {
        if (isTyping)
        {
            // Если текст печатается, завершить печать
            StopCoroutine(typingCoroutine);
            // Stopping the coroutine leaves partial text, so the full line is written at once; the
            // next click then advances.
            _dialogueText.text = _dialogueData.entries[currentEntryIndex].text;
            isTyping = false;
        }
        else
        {
            // Если текст уже напечатан, перейти к следующей реплике
            currentEntryIndex++;
            // Example: with 3 entries, a click after the third line raises the index to 3, which
            // fails this check and ends the dialogue.
            if (currentEntryIndex < _dialogueData.entries.Length)
            {
                ShowDialogueEntry(currentEntryIndex);
            }
            else
            {
                // Диалог завершен, выполнить событие
                
                OnDialogueEnd.Invoke();
                _dialoguePanel.SetActive(false);
            }
        }
    }
    private void ShowDialogueEntry(int index)
    {
        // An out-of-range index shows nothing and starts no typing, so isTyping keeps its old
        // value.
        if (index < 0 || index >= _dialogueData.entries.Length)
        {
            return;
        }

        DialogueData.DialogueEntry entry = _dialogueData.entries[index];

        // Отображение левой и правой картинки
        if (_dialogueImageLeft != null && entry.imagePlayer != null)
        {
            // An entry without a sprite keeps the previous entry's portrait.
            _dialogueImageLeft.sprite = entry.imagePlayer;
        }

        if (_dialogueImageRight != null && entry.imageRightNPC != null)
        {
            _dialogueImageRight.sprite = entry.imageRightNPC;
        }

        //Dialog talker
        if (entry.IfLeftSideIsTalking)
        {
            // Отображение имени
            _dialogueTextName.text = (entry.otherLeftTalkerName == "") ? _dialogueData.LeftTalkerName : entry.otherLeftTalkerName;

            // The speaking side gets the front colour and is moved last among its siblings so it
            // draws on top; the other side is tinted with the back colour and drawn first.
            _dialogueImageLeft.color = _dialogueData.FrontColor;
            _dialogueImageLeft.transform.SetAsLastSibling();


            _dialogueImageRight.color = _dialogueData.BackColor;
            _dialogueImageRight.transform.SetAsFirstSibling();

            // Flip mirrors only the speaking portrait horizontally; the other portrait keeps
            // whatever scale it already had.
            _dialogueImageLeft.transform.localScale = new Vector3(entry.Flip ? -1 : 1, 1, 1);
        }
        else
        {
            // Отображение имени
            _dialogueTextName.text = (entry.otherRightTalkerName == "") ? _dialogueData.RightTalkerName : entry.otherRightTalkerName;

            _dialogueImageRight.color = _dialogueData.FrontColor;
            _dialogueImageRight.transform.SetAsLastSibling();

            _dialogueImageLeft.color = _dialogueData.BackColor;
            _dialogueImageLeft.transform.SetAsFirstSibling();

            _dialogueImageRight.transform.localScale = new Vector3(entry.Flip ? -1 : 1, 1, 1);
        }


        // Воспроизведение звука
        if (_audioSource != null && entry.sound != null)
        {
            _audioSource.Stop();
            _audioSource.PlayOneShot(entry.sound);

        }

        // Анимации

        try
        {
            // animCharacter is used as a tag; if no object carries it or that object has no
            // Animator, the exception is caught and only logged, and the line still types.
            GameObject.FindGameObjectWithTag(entry.animCharacter).GetComponent<Animator>().Play(entry.animations);
        }
        catch
        {
            Debug.Log("NoAnimator");
        }


        // Запуск печати текста
        typingCoroutine = StartCoroutine(TypeText(entry.text));
    }

    // Корутина для печати текста
    private System.Collections.IEnumerator TypeText(string text)
    {
        isTyping = true;
        _dialogueText.text = "";

        // Each character adds one _typingSpeed wait, so a 40-character line at 0.05 s takes about
        // 2 seconds.
        foreach (char letter in text.ToCharArray())
        {
            _dialogueText.text += letter;
            yield return new WaitForSeconds(_typingSpeed);
        }

        // Reached only when typing runs to the end; an early click clears the flag itself.
        isTyping = false;
    }

    public void SetDialogueData(DialogueData newData)
    {

        // Deactivating then activating leaves the panel shown even if it was already active, and
        // reruns the disable and enable callbacks of its components.
        _dialoguePanel.SetActive(false);
        _dialoguePanel.SetActive(true);

        // Update the dialogue data with new information
        _dialogueData = newData;
        // Reset to the first entry
        currentEntryIndex = 0;

        ShowDialogueEntry(0); // Show the first entry of the new dialogue
    }

    public void NewEvent()
    {
        
        // Adds a listener so that each later end of the dialogue also plays SceneThree on this
        // object's Animator.
        OnDialogueEnd.AddListener(() =>
        {
            GetComponent<Animator>().Play("SceneThree");
        });
    }

    public void SkipDialoge()
    {
        StopCoroutine(typingCoroutine);
        _audioSource.Stop();
        // Moves the index to the last entry and ends the dialogue directly, firing OnDialogueEnd
        // once without typing or sounding the remaining lines.
        currentEntryIndex = _dialogueData.entries.Length -1;
        _dialogueText.text = "";
        _dialoguePanel.SetActive(false);
        OnDialogueEnd.Invoke();
    }
}
