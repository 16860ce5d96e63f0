/*
 * Types a message into a text field one letter at a time and raises UnityEvents when typing
 * finishes and when every listed toggle is on. ShowText stops any typing still running before it
 * starts TypeText, so only one message is written at a time. In Awake, each toggle in
 * _correctToggles gets a listener that runs CheckToggles again on any change.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLAREX.Medicine
{
    public class Interagation : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;

        [Header("Правильные Toggle")]
        [SerializeField] private List<Toggle> _correctToggles = new List<Toggle>();

        [Header("Скорость вывода текста")]
        [SerializeField] private float _letterDelay = 0.05f; // задержка между буквами

        [Header("События")]
        [SerializeField] private UnityEngine.Events.UnityEvent _onTextComplete;
        [SerializeField] private UnityEngine.Events.UnityEvent _onAllTogglesCorrect;

        private Coroutine typingCoroutine;

        private void Awake()
        {
            foreach (var toggle in _correctToggles)
            {
                toggle.onValueChanged.AddListener(isOn => CheckToggles());
            }
        }

        public void ShowText(string textToShow)
        {
            // An interrupted message never reaches the end of TypeText, so _onTextComplete does
            // not fire for it.
            if (typingCoroutine != null)
            {
                StopCoroutine(typingCoroutine);
            }

            typingCoroutine = StartCoroutine(TypeText(textToShow));
        }

        private IEnumerator TypeText(string text)
        {
            _text.text = "";

            string currentText = "";

            for (int i = 0; i < text.Length; i++)
            {
                currentText += text[i];
                _text.text = currentText;
                yield return new WaitForSeconds(_letterDelay);
            }

            _text.text = text;
            _onTextComplete?.Invoke();
        }

        /// <summary>
        /// Fires on every change that leaves all listed toggles on, so turning one off and back on
        /// raises the event again.
        /// </summary>
        private void CheckToggles()
        {
            foreach (var toggle in _correctToggles)
            {
                if (!toggle.isOn)
                {
                    return;
                }
            }

            _onAllTogglesCorrect?.Invoke();
        }
    }
}
