/*
 * Occasionally shows a scripted station diagnostics readout on the attached GUIText, typed one
 * character at a time. Start rolls a random number and only then starts the TypeText coroutine.
 * That coroutine waits, types a loading line and a status report, then appends an error line three
 * times. It then replaces the page with a long error dump, adds a reboot line and finally blanks
 * the text. Unlike the dialogue scripts, it plays no sound.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class StationDiagnostics : MonoBehaviour
{
    /// <summary>
    /// Only letterPause is public and so settable in the Inspector; the text fields are private and
    /// take these initializers.
    /// </summary>
    public float letterPause = 0.05f;

    private string loading = Boo.Lang.Runtime.RuntimeServices.op_Addition("Babel Station Diagnostics: Loading...", "\n\n");

    private string stationA =
        "\n" + "Station fully operational" + "\n" +
        "All readings within acceptable ranges " + "\n" +
        "Oxygen content 89% " + "\n" +
        "Artificial Gravity 9.8 m.s2% " + "\n" +
        "Shields 100% " + "\n" +
        "Hull 100% " + "\n\n\n";

    private string ErrorD = Boo.Lang.Runtime.RuntimeServices.op_Addition("Error Detected!", "\n");

    private string ErrorCode =
        "\n" + "MyThread-1001″ prio=1 tid=0x08508a28 nid=0x1bab waiting" + "\n" +
        "on condition [0xaa0d2000..0xaa0d3020]" + "\n" +
        "        at java.lang.Thread.sleep(Native Method)" + "\n" +
        "        at java.lang.Thread.run(Thread.java:595)" + "\n" +
        "MyThread-1000 prio=1 tid=0×08508520 nid=0x1baa waiting on condition [0xaa153000..0xaa153ea0]" + "\n" +
        "Low Memory Detector” daemon prio=1 tid=0x0843cf58 nid=0x1ba8 runnable [0x00000000..0x00000000]" + "\n" +
        "CompilerThread0″ daemon prio=1 tid=0x0843b930 nid=0x1ba7 waiting on condition [0x00000000..0xaa3eb808]" + "\n" +
        "Signal Dispatcher” daemon prio=1 tid=0x0843a9d0 nid=0x1ba6 waiting on condition [0x00000000..0x00000000]" + "\n" +
        "Finalizer” daemon prio=1 tid=0×08430740 nid=0x1ba5 in Object.wait() [0xaa52c000..0xaa52d120]" + "\n" +
        "        at java.lang.ref.ReferenceQueue.remove(ReferenceQueue.java:132)" + "\n" +
        "        at java.lang.ref.Finalizer$FinalizerThread.run(Finalizer.java:159)" + "\n" +
        "Reference Handler” daemon prio=1 tid=0x0842e898 nid=0x1ba4 in Object.wait() [0xaa5ad000..0xaa5adfa0]" + "\n" +
        "        at java.lang.Object.wait(Native Method)" + "\n" +
        "        – waiting on <0xaa6b0758> (a java.lang.ref.Reference$Lock)" + "\n" +
        "VM Thread” prio=1 tid=0x0842bb68 nid=0x1ba3 runnable" + "\n" +
        "VM Periodic Task Thread" + "\n" +
        "prio=1 tid=0x0843e538 nid=0x1ba9 waiting on condition" + "\n\n";

    private string reboot = "Rebooting...";

    public virtual void Start()
    {
        // The integer overload of Random.Range excludes its upper bound, so num is 1 to 4 and the
        // readout runs on about one Start in four.
        int num = UnityEngine.Random.Range(1, 5);
        if (num == 1)
            StartCoroutine_Auto(TypeText());
    }

    public virtual System.Collections.IEnumerator TypeText()
    {
        // The 15-second delay holds the readout back after the scene starts.
        yield return new WaitForSeconds(15);
        // Worked example: loading is 37 visible characters plus two newlines, 39 in all, so at
        // 0.05 s each it takes about 1.95 s to appear.
        int i = 0;
        char[] chars = loading.ToCharArray();
        int length = chars.Length;
        while (i < length)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars[i]);
            yield return new WaitForSeconds(letterPause);
            ++i;
        }
        yield return new WaitForSeconds(4);
        int num1 = 0;
        char[] chars1 = stationA.ToCharArray();
        int length1 = chars1.Length;
        while (num1 < length1)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars1[num1]);
            yield return new WaitForSeconds(letterPause);
            ++num1;
        }
        yield return new WaitForSeconds(4);
        int num2 = 0;
        char[] chars2 = ErrorD.ToCharArray();
        int length2 = chars2.Length;
        while (num2 < length2)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars2[num2]);
            yield return new WaitForSeconds(letterPause);
            ++num2;
        }
        // Each ErrorD pass appends the same line again, so three Error Detected! lines stack up
        // one second apart.
        yield return new WaitForSeconds(1);
        int num3 = 0;
        char[] chars3 = ErrorD.ToCharArray();
        int length3 = chars3.Length;
        while (num3 < length3)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars3[num3]);
            yield return new WaitForSeconds(letterPause);
            ++num3;
        }
        yield return new WaitForSeconds(1);
        int num4 = 0;
        char[] chars4 = ErrorD.ToCharArray();
        int length4 = chars4.Length;
        while (num4 < length4)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars4[num4]);
            yield return new WaitForSeconds(letterPause);
            ++num4;
        }
        yield return new WaitForSeconds(5);
        // Assigning the header replaces everything typed so far, so the error dump starts on a
        // clean page.
        guiText.text = "Babel Station Diagnostics: ";
        int num5 = 0;
        // ErrorCode is long, so at one letter per letterPause this segment runs far longer than
        // the others; shortening letterPause speeds every segment alike.
        char[] chars5 = ErrorCode.ToCharArray();
        int length5 = chars5.Length;
        while (num5 < length5)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars5[num5]);
            yield return new WaitForSeconds(letterPause);
            ++num5;
        }
        yield return new WaitForSeconds(5);
        int num6 = 0;
        char[] chars6 = reboot.ToCharArray();
        int length6 = chars6.Length;
        while (num6 < length6)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars6[num6]);
            yield return new WaitForSeconds(letterPause);
            ++num6;
        }
        yield return new WaitForSeconds(8);
        // After an eight-second hold, the text is replaced by a single space, leaving the display
        // blank; the coroutine then ends and does not repeat.
        guiText.text = " ";
    }
}
