/*
 * Drives the comic-talk typewriter as a hand-written generator state machine. MoveNext jumps by
 * _state into one of five labelled loops; each loop reads one of the owner's strings into a char
 * array, and TypeCharacter appends the next character to the owner's guiText and yields a
 * WaitForSeconds. Every yield stores its resume state through Yield, so the index and array fields
 * must keep their values between MoveNext calls. Once the last block is typed, the state becomes
 * 10 and the enumeration ends.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class GUIcharacterComicTalk
{
    internal sealed partial class TypeTextGenerator
    {
        internal sealed partial class TypeTextEnumerator
        {
            /// <summary>
            /// Types style, myText, myTextAttack, simple and myText2 in that order, one character per
            /// letterPause, with the pauses of GUIcharacterTalk.TypeText between the blocks. Each odd
            /// state resumes a typing loop after its character's pause; each even state starts the
            /// next block after the pause between blocks.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        indexA = 0;
                        // Block A checks charsA.Length on each pass rather than caching a count as
                        // the other blocks do; either way a null string throws here at
                        // ToCharArray.
                        charsA = owner.style.ToCharArray();
                        goto LoopA;
                    case 1:
                        ++indexA;
                        goto LoopA;
                    case 2:
                        indexB = 0;
                        // The array is a copy of the string, so changing myText partway through
                        // does not change what this block types.
                        charsB = owner.myText.ToCharArray();
                        countB = charsB.Length;
                        goto LoopB;
                    case 3:
                        ++indexB;
                        goto LoopB;
                    case 4:
                        indexC = 0;
                        charsC = owner.myTextAttack.ToCharArray();
                        countC = charsC.Length;
                        goto LoopC;
                    case 5:
                        ++indexC;
                        goto LoopC;
                    case 6:
                        indexD = 0;
                        charsD = owner.simple.ToCharArray();
                        countD = charsD.Length;
                        goto LoopD;
                    case 7:
                        ++indexD;
                        goto LoopD;
                    case 8:
                        indexE = 0;
                        charsE = owner.myText2.ToCharArray();
                        countE = charsE.Length;
                        goto LoopE;
                    case 9:
                        ++indexE;
                        goto LoopE;
                    // Any state outside 0 to 9, including the 10 set after the last block, ends
                    // the enumeration at once.
                    default:
                        return false;
                }
            LoopA:
                if (indexA < charsA.Length)
                {
                    charBufferA = charsA[indexA];
                    return TypeCharacter(1, charBufferA);
                }
                // An empty style reaches here on the first call, so the 0.7 s pause still runs
                // before myText starts.
                return Yield(2, new WaitForSeconds(0.7f));
            LoopB:
                if (indexB < countB)
                {
                    charBufferB = charsB[indexB];
                    return TypeCharacter(3, charBufferB);
                }
                return Yield(4, new WaitForSeconds(0.7f));
            LoopC:
                if (indexC < countC)
                {
                    charBufferC = charsC[indexC];
                    return TypeCharacter(5, charBufferC);
                }
                // For example, with letterPause 0.05 and a 10-character myTextAttack, the block
                // spends 0.5 s typing and then waits 1.5 s.
                return Yield(6, new WaitForSeconds(1.5f));
            LoopD:
                if (indexD < countD)
                {
                    charBufferD = charsD[indexD];
                    return TypeCharacter(7, charBufferD);
                }
                return Yield(8, new WaitForSeconds(0.7f));
            LoopE:
                if (indexE < countE)
                {
                    charBufferE = charsE[indexE];
                    return TypeCharacter(9, charBufferE);
                }
                // No pause follows myText2; the generator finishes as soon as the last character's
                // wait has passed.
                _state = 10;
                return false;
            }

            /// <summary>
            /// Appends one character, clicks when a sound is set, and waits letterPause before
            /// resuming at state.
            /// </summary>
            private bool TypeCharacter(int state, char character)
            {
                // The char is concatenated onto whatever guiText already shows, so earlier blocks
                // stay on screen and the text keeps growing.
                owner.guiText.text = RuntimeServices.op_Addition(owner.guiText.text, character);
                // If no clip is set or the clip is destroyed, no click plays, but the character is
                // still typed and the pause is still taken.
                if (owner.sound) owner.audio.PlayOneShot(owner.sound);
                return Yield(state, new WaitForSeconds(owner.letterPause));
            }
        }
    }
}
