/*
 * Runs a four-function calculator that keeps its state as two operand strings plus a pending
 * operator. Start wires each button to a handler, every handler mutates that state and then calls
 * UpdateDisplay to rebuild the text. Pressing an operator while a second operand exists computes
 * first, which gives chained results. Pressing equals without a complete expression compares the
 * first operand with the password field, and a match clears the state and loads another app
 * through FakeOS.
 */
using UnityEngine;
using UnityEngine.UI;

public class Calculator : AbstractApp {
    private enum CalculatorOperator {
        NONE,
        ADD,
        SUB,
        MUL,
        DIV
    };

    public Button clearButton;
    public Button eqButton;
    public Button[] numberButtons;
    public Button addButton;
    public Button subButton;
    public Button mulButton;
    public Button divButton;
    public Text display;

    public string password;
    
    private CalculatorOperator currentOperator;
    /// <summary>
    /// Starts at "0" so the first digit replaces it rather than appending; an empty string means
    /// cleared.
    /// </summary>
    private string operand1 = "0";
    private string operand2 = string.Empty;
    /// <summary>
    /// Set only by equals, so the next digit starts a new number: after 2+3= shows "5", pressing 7
    /// gives "7", not "57".
    /// </summary>
    private bool computed = false;

    private void Start() {
        
        for (int i = 0; i < numberButtons.Length; i++) {
            // Each button's index is its digit; copying it into a local gives each closure its own
            // value instead of the loop's final count.
            string number = i.ToString();
            numberButtons[i].onClick.AddListener(() => PressNumber(number));
        }

        clearButton.onClick.AddListener(() => {
            SoundManager.Instance.PlaySFX("pop", 0f);
            PressClear();
        });
        eqButton.onClick.AddListener(() => PressEq());
        addButton.onClick.AddListener(() => PressOperator(CalculatorOperator.ADD));
        subButton.onClick.AddListener(() => PressOperator(CalculatorOperator.SUB));
        mulButton.onClick.AddListener(() => PressOperator(CalculatorOperator.MUL));
        divButton.onClick.AddListener(() => PressOperator(CalculatorOperator.DIV));
    }

    private void PressNumber(string number) {
        SoundManager.Instance.PlaySFX("pop", 0f);

        if (currentOperator == CalculatorOperator.NONE) {
            if (operand1 == "0" || computed) operand1 = string.Empty;
            operand1 += number;
        } else {
            // A lone leading "0" in the second operand is dropped, so pressing 0 then 4 gives "4";
            // pressing 0 twice stays "0".
            if (operand2 == "0") operand2 = string.Empty;
            operand2 += number;
        }
        computed = false;

        UpdateDisplay();
    }

    private void PressOperator(CalculatorOperator pressedOperator) {
        SoundManager.Instance.PlaySFX("pop", 0f);

        // After a clear, operand1 is empty; restoring "0" lets an operator show "0+" and keeps
        // Compute able to parse the first operand.
        if (operand1 == string.Empty) operand1 = "0";

        // Chaining: with "2+3" showing, pressing x computes "5" first, then the new operator makes
        // it "5x".
        if (operand2 != string.Empty) Compute();

        currentOperator = pressedOperator;

        UpdateDisplay();
    }

    private void PressClear() {
        operand1 = string.Empty;
        operand2 = string.Empty;
        currentOperator = CalculatorOperator.NONE;

        UpdateDisplay();
    }

    private void PressEq() {
        // Arithmetic runs only with an operator and both operands present; any other state falls
        // through to the password check.
        if (currentOperator != CalculatorOperator.NONE && operand1 != string.Empty && operand2 != string.Empty) {
            SoundManager.Instance.PlaySFX("pop", 0f);

            Compute();
            computed = true;
        } else if (operand1 == password) {
            SoundManager.Instance.PlaySFX("calculatorUnlock", 0f);

            PressClear();
            Unlock();
        }

        UpdateDisplay();
    }

    /// <summary>
    /// Parses both strings as floats and writes the result back as operand1 (7/2 gives "3.5"),
    /// clearing the operator and second operand. Division by "0" clears but still falls through, so
    /// "5/0" leaves operand1 as "0".
    /// </summary>
    private void Compute() {
        float res = 0f;

        switch (currentOperator) {
            case CalculatorOperator.ADD:
                res = float.Parse(operand1) + float.Parse(operand2);
                break;
            case CalculatorOperator.SUB:
                res = float.Parse(operand1) - float.Parse(operand2);
                break;
            case CalculatorOperator.MUL:
                res = float.Parse(operand1) * float.Parse(operand2);
                break;
            case CalculatorOperator.DIV:
                if (operand2 != "0") {
                    res = float.Parse(operand1) / float.Parse(operand2);
                } else {
                    PressClear();
                }
                break;
            default:
                break;
        }

        operand1 = res.ToString();
        operand2 = string.Empty;
        currentOperator = CalculatorOperator.NONE;
    }

    private void UpdateDisplay() {
        // Shows the expression so far, for example "12+3"; a cleared first operand shows "0".
        if (operand1 != string.Empty) {
            display.text = operand1 + OperatorToString(currentOperator) + operand2;
        } else {
            display.text = "0";
        }
    }

    private void Unlock() {
        FakeOS.Instance.LoadApp("calculatorfolder", 1f);
    }

    private string OperatorToString(CalculatorOperator o) {
        switch (o) {
            case CalculatorOperator.ADD:
                return "+";
            case CalculatorOperator.SUB:
                return "-";
            case CalculatorOperator.MUL:
                return "x";
            case CalculatorOperator.DIV:
                return "/";
            default:
                return string.Empty;
        }
    }
}
