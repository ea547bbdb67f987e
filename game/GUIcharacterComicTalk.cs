/*
 * Holds the text and timing settings for a typed comic-style dialogue and, on Start, hands Unity a
 * coroutine built from the nested generator classes. TypeText wraps the component in a
 * TypeTextGenerator, whose GetEnumerator creates a TypeTextEnumerator that carries the same
 * component reference as owner, along with its own per-run char, index, count and array fields.
 * Each call to TypeText creates fresh generator and enumerator objects, so no iteration state is
 * shared between runs.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public partial class GUIcharacterComicTalk : MonoBehaviour
{
    /// <summary>
    /// Public fields are serialized by Unity, so values saved on a scene instance override these
    /// initializers; editing a default here may not change objects already placed in a scene.
    /// </summary>
    public float letterPause = 0.05f;

    public AudioClip sound;

    public string style =
        "Welcome to Babel Station, Glad you" + "\n\n" +
        "could make it Gravity Hero! and right on time," + "\n\n" +
        "I like your style! ";

    public string myText =
        "Theres no time for formalities right now" + "\n\n" +
        "as we are short on time, in a complicated situation" + "\n\n" +
        "and facing grave danger, in simple terms..." + "\n\n";

    public string complicated =
        "We are short on time," + "\n\n" +
        "in a complicated situation and" + "\n\n" +
        "facing grave danger so in simple terms..." + "\n\n\n";

    /// <summary>
    /// op_Addition joins the two strings once, at field initialization; the four leading newlines
    /// and the run of spaces place the line lower and indented when it is shown.
    /// </summary>
    public string myTextAttack = Boo.Lang.Runtime.RuntimeServices.op_Addition(
        "\n\n\n\n", "                          We are under ATTACK!!");

    public string simple = Boo.Lang.Runtime.RuntimeServices.op_Addition(
        "Simple enough?",
        "\n\n");

    public string myText2 =
        "So get down to the planet and save those miners" + "\n\n" +
        "from an alien probing! They are counting on you!" + "\n\n\n" +
        "GO GO GO!!!" + "\n\n";

    /// <summary>
    /// StartCoroutine_Auto steps the enumerator across frames, so Start returns at once instead of
    /// blocking until the text is typed.
    /// </summary>
    public virtual void Start() => StartCoroutine_Auto(TypeText());

    public virtual System.Collections.IEnumerator TypeText() =>
        new GUIcharacterComicTalk.TypeTextGenerator(this).GetEnumerator();

    [Serializable]
    internal sealed partial class TypeTextGenerator : GenericGenerator<WaitForSeconds>
    {
        internal GUIcharacterComicTalk owner;

        public TypeTextGenerator(GUIcharacterComicTalk self_) => owner = self_;

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() =>
            new GUIcharacterComicTalk.TypeTextGenerator.TypeTextEnumerator(owner);

        [Serializable]
        internal sealed partial class TypeTextEnumerator : GenericGeneratorEnumerator<WaitForSeconds>,
            System.Collections.IEnumerator
        {
            internal char charBufferA;

            internal char charBufferB;

            internal char charBufferC;

            internal char charBufferD;

            internal char charBufferE;

            internal int indexA;

            internal char[] charsA;

            internal int indexB;

            internal int countB;

            internal char[] charsB;

            internal int indexC;

            internal int countC;

            internal char[] charsC;

            internal int indexD;

            internal int countD;

            internal char[] charsD;

            internal int indexE;

            internal int countE;

            internal char[] charsE;

            internal int indexF;

            internal GUIcharacterComicTalk owner;

            public TypeTextEnumerator(GUIcharacterComicTalk self_) => owner = self_;
        }
    }
}
