/*
 * Types a fixed series of lines from one speaker into the attached GUIText one character at a
 * time, optionally playing a sound per letter, as a coroutine started from Start. TypeText walks
 * the string fields in order: style, myText, complicated, myTextAttack, simple, myText2, network,
 * stillHere, go and scram, pausing between most of them. Before complicated, simple, network,
 * stillHere, go and scram, the text is reset to the speaker label, which clears the previous page.
 * The first segment, style, instead appends to whatever text the GUIText already holds.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GUIcharacterTalk : MonoBehaviour
{
    /// <summary>
    /// Seconds waited after each letter; with the default 0.05, a 21-character line such as
    /// myTextAttack takes 21 × 0.05 = 1.05 s to type.
    /// </summary>
    public float letterPause = 0.05f;

    public AudioClip sound;

    /// <summary>
    /// The nested op_Addition calls run innermost first, giving the greeting, a blank line, the
    /// second sentence, then two trailing newlines.
    /// </summary>
    public string style = Boo.Lang.Runtime.RuntimeServices.op_Addition(
        Boo.Lang.Runtime.RuntimeServices.op_Addition(
            Boo.Lang.Runtime.RuntimeServices.op_Addition(
                "Welcome Gravity Hero! Glad you",
                "\n\n"),
            "could make it and right on time, I like your style! "),
        "\n\n");

    public string myText =
        "I am Hector Fornus commander of Earths Rapid" + "\n\n" +
        "Offworld Response unit or ERor" + "\n\n" +
        "for want of a better acronym." + "\n\n";

    public string complicated =
        "We are short on time," + "\n\n" +
        "in a complicated situation and" + "\n\n" +
        "facing grave danger so in simple terms..." + "\n\n\n";

    public string myTextAttack = "We are under ATTACK!!";

    public string simple = Boo.Lang.Runtime.RuntimeServices.op_Addition(
        "Simple enough?",
        "\n\n");

    public string myText2 =
        "So stop hanging around here and get to your ship." + "\n\n" +
        "There are miners to save, resources to protect and" + "\n\n" +
        "Aliens to shoot." + "\n\n" +
        "I am sure you can catch a history lesson on the" + "\n\n";

    public string network =
        "interplanetary network NetCast. " + "\n\n" +
        "Now get out of here, I don't want to see your face" + "\n\n" +
        "again until those Miners are safe." + "\n\n\n" +
        "GO GO GO!!!";

    public string stillHere =
        "Still here!!! " + "\n\n" +
        "As good looking as you are I said I don't want to see" + "\n\n" +
        "your face again until those Miners are safe." + "\n\n" +
        "They are counting on you!" + "\n\n" +
        "Now GO!";

    /// <summary>
    /// Built innermost first: two newlines, GO GO GO!!!, three newlines, GO GO GO GO GO!!!, three
    /// newlines, then GO!, so each shout lands on its own line with space between.
    /// </summary>
    public string go = Boo.Lang.Runtime.RuntimeServices.op_Addition(
        Boo.Lang.Runtime.RuntimeServices.op_Addition(
            Boo.Lang.Runtime.RuntimeServices.op_Addition(
                Boo.Lang.Runtime.RuntimeServices.op_Addition(
                    Boo.Lang.Runtime.RuntimeServices.op_Addition(
                        "\n\n",
                        "GO GO GO!!!"),
                    "\n\n\n"),
                "GO GO GO GO GO!!!"),
            "\n\n\n"),
        "GO!");

    public string scram = Boo.Lang.Runtime.RuntimeServices.op_Addition(
        Boo.Lang.Runtime.RuntimeServices.op_Addition(
            "Scram!",
            "\n\n"),
        "Right that's it, I am turing the lights off!");

    public virtual void Start() => StartCoroutine_Auto(TypeText());

    public virtual System.Collections.IEnumerator TypeText()
    {
        // Each segment uses the same loop: copy the string to a char array, append one character
        // per step, play the clip if one is set, then wait letterPause; an empty string skips the
        // loop with no wait.
        int i = 0;
        char[] chars = style.ToCharArray();
        int length = chars.Length;
        while (i < length)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars[i]);
            // The check uses Unity's object test, so an unassigned clip means silent typing;
            // PlayOneShot lets each letter's sound overlap the previous one.
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++i;
        }
        // Fixed pauses between segments give the reader time; they are not scaled by letterPause.
        yield return new WaitForSeconds(0.7f);
        int num1 = 0;
        char[] chars1 = myText.ToCharArray();
        int length1 = chars1.Length;
        while (num1 < length1)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars1[num1]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num1;
        }
        yield return new WaitForSeconds(0.7f);
        // Replacing the text rather than appending starts a new page headed by the speaker name.
        guiText.text = "Hector Fornus: ";
        int num2 = 0;
        char[] chars2 = complicated.ToCharArray();
        int length2 = chars2.Length;
        while (num2 < length2)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars2[num2]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num2;
        }
        yield return new WaitForSeconds(0.7f);
        int num3 = 0;
        char[] chars3 = myTextAttack.ToCharArray();
        int length3 = chars3.Length;
        while (num3 < length3)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars3[num3]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num3;
        }
        yield return new WaitForSeconds(1.5f);
        guiText.text = "Hector Fornus: ";
        int num4 = 0;
        char[] chars4 = simple.ToCharArray();
        int length4 = chars4.Length;
        while (num4 < length4)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars4[num4]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num4;
        }
        yield return new WaitForSeconds(0.7f);
        int num5 = 0;
        char[] chars5 = myText2.ToCharArray();
        int length5 = chars5.Length;
        while (num5 < length5)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars5[num5]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num5;
        }
        // No wait precedes this reset, so myText2, which ends mid-sentence, is cleared as soon as
        // its last letter is typed, and network carries on the sentence on a fresh page.
        guiText.text = "Hector Fornus: ";
        int num6 = 0;
        char[] chars6 = network.ToCharArray();
        int length6 = chars6.Length;
        while (num6 < length6)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars6[num6]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num6;
        }
        // The ten-second waits leave time for the player to act; the following lines only appear
        // while the coroutine is still running, which Unity stops if this object is destroyed or
        // deactivated.
        yield return new WaitForSeconds(10);
        guiText.text = "Hector Fornus: ";
        int num7 = 0;
        char[] chars7 = stillHere.ToCharArray();
        int length7 = chars7.Length;
        while (num7 < length7)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars7[num7]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num7;
        }
        yield return new WaitForSeconds(1.8f);
        guiText.text = "Hector Fornus: ";
        int num8 = 0;
        char[] chars8 = go.ToCharArray();
        int length8 = chars8.Length;
        while (num8 < length8)
        {
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars8[num8]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num8;
        }
        yield return new WaitForSeconds(10);
        guiText.text = "Hector Fornus: ";
        int num9 = 0;
        char[] chars9 = scram.ToCharArray();
        int length9 = chars9.Length;
        while (num9 < length9)
        {
            // After scram the coroutine ends and the last page stays on screen.
            guiText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(guiText.text, chars9[num9]);
            if (sound) audio.PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
            ++num9;
        }
    }
}
