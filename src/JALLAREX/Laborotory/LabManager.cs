/*
 * Runs a quiz that shows substances from the inspector list in random order without repeats and
 * counts how many the player classifies correctly. InitializeGame builds a pool of indices,
 * ShowNextSubstance draws one from the pool and fills the UI, and each answer through CheckAnswer
 * scores it and immediately draws the next. The game ends after five substances have been shown or
 * when the pool empties, whichever comes first; EndGame then clears the current substance and
 * raises OnWin. Editing the list through the add, remove or update methods resets the score and
 * pool but does not show a new substance.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JALLAREX.Laborotory{
public class LabManager : MonoBehaviour
{
    /// <summary>
    /// One quiz entry; type is the correct answer that CheckAnswer compares against.
    /// </summary>
    [System.Serializable]
    public class Substance
    {
        public string formula;
        public string descrition;
        public Sprite sprite;
        public SubstanceType type;
    }

    /// <summary>
    /// The numeric values must match the integers that buttons pass to CheckAnswer.
    /// </summary>
    public enum SubstanceType
    {
        Oxide = 0,
        Base = 1,
        Acid = 2,
        Salt = 3
    }

    // UI-элементы
    public Image substanceImage;
    public TMP_Text formulaText;
    public TMP_Text descriptionText;
    [SerializeField] private Animator _anmtr;
    [SerializeField] private UnityEvent OnWin;


    // Списки для данных и игровой логики
    public List<Substance> substances = new List<Substance>();
    /// <summary>
    /// Indices into substances not yet shown this round; each draw removes one, so no substance
    /// repeats until InitializeGame rebuilds the pool.
    /// </summary>
    private List<int> availableIndices = new List<int>();
    private Substance currentSubstance;
    /// <summary>
    /// Counts substances shown this round, including the one on screen; it is checked against
    /// maxAttempts before each draw.
    /// </summary>
    private int currentAttempt;
    private const int maxAttempts = 5;
    private int score;

    void Start()
    {
        InitializeGame();
        ShowNextSubstance();
    }

    /// <summary>
    /// Resets score and attempts and refills the pool with every index, e.g. a list of 4 gives
    /// 0,1,2,3. It leaves currentSubstance and the UI as they are.
    /// </summary>
    private void InitializeGame()
    {
        score = 0;
        currentAttempt = 0;
        // Заполняем доступные индексы ВСЕМ списком (0 до Count-1)
        availableIndices = Enumerable.Range(0, substances.Count).ToList();
    }

    public void ShowNextSubstance()
    {
        // Checked before drawing, so with 10 substances exactly five are shown and the sixth call
        // ends the game; with 3 substances the fourth call ends it because the pool is empty.
        if (currentAttempt >= maxAttempts || availableIndices.Count == 0)
        {
            EndGame();
            return;
        }

        // Выбираем случайный индекс из доступных
        int randomIndex = Random.Range(0, availableIndices.Count);
        int actualIndex = availableIndices[randomIndex];

        // Удаляем использованный индекс
        availableIndices.RemoveAt(randomIndex);

        // Обновляем UI
        currentSubstance = substances[actualIndex];
        substanceImage.sprite = currentSubstance.sprite;
        formulaText.text = currentSubstance.formula;
        // CheckAnswer sets Stage to 2 just before calling here, so unless the game has just ended,
        // the value ends the same call at 1.
        _anmtr.SetInteger("Stage",1);
        currentAttempt++;
        UpdateUI();
    }

    /// <summary>
    /// selectedType is compared with the enum's integer value, and the four Check* wrappers pass
    /// the matching numbers. Right and wrong answers both advance to the next substance.
    /// </summary>
    public void CheckAnswer(int selectedType)
    {
        // EndGame clears currentSubstance, so answers after the end do nothing.
        if (currentSubstance == null) return;

        if ((int)currentSubstance.type == selectedType)
        {
            score++;
            Debug.Log("Правильно! Это " + currentSubstance.type);
        }
        else
        {
            Debug.Log("Неверно! Это " + currentSubstance.type);
        }
        
        _anmtr.SetInteger("Stage",2);
        ShowNextSubstance();
    }
    private void UpdateUI()
    {
        descriptionText.text = currentSubstance.descrition;
    }

    private void EndGame()
    {
        formulaText.text = "Игра окончена!";
        currentSubstance = null;
        // OnWin is raised whatever the score.
        OnWin.Invoke();
        Debug.Log($"Игра завершена! Правильных ответов: {score}/{maxAttempts}");
    }

    // Методы для кнопок (добавить в инспекторе при необходимости)
    public void CheckOxide() => CheckAnswer((int)SubstanceType.Oxide);
    public void CheckBase() => CheckAnswer((int)SubstanceType.Base);
    public void CheckAcid() => CheckAnswer((int)SubstanceType.Acid);
    public void CheckSalt() => CheckAnswer((int)SubstanceType.Salt);

    // Дополнительные методы управления
    public void AddSubstance(string formula, Sprite sprite, SubstanceType type)
    {
        // The description is left unset for entries added this way.
        substances.Add(new Substance { formula = formula, sprite = sprite, type = type });
        InitializeGame(); // Сбрасываем игру при изменении данных
    }

    /// <summary>
    /// Out-of-range indices are ignored, and the game is then not reset.
    /// </summary>
    public void RemoveSubstance(int index)
    {
        if (index >= 0 && index < substances.Count)
        {
            substances.RemoveAt(index);
            InitializeGame();
        }
    }

    public void UpdateSubstance(int index, string formula, Sprite sprite, SubstanceType type)
    {
        if (index >= 0 && index < substances.Count)
        {
            substances[index].formula = formula;
            substances[index].sprite = sprite;
            substances[index].type = type;
            InitializeGame();
        }
    }

    /// <summary>
    /// Refills the pool and shows a fresh substance. After EndGame, this is how play starts again.
    /// </summary>
    public void RestartGame()
    {
        InitializeGame();
        ShowNextSubstance();
    }
}
}
