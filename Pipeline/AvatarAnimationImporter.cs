/*
 * Turns a text animation into keyframes and then into binary content for the game. The importer
 * reads each line into an AvatarAnimationContent. Each keyframe holds a bone number, a time and a
 * rotation matrix built from yaw, pitch and roll given in degrees. The writer then writes that
 * content as the runtime type and reader it names, so the order it writes in must match what that
 * reader expects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace RENRERA.Pipeline
{
    public class AvatarKeyframeContent
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    public class AvatarAnimationContent
    {
        public string Name;
        public TimeSpan Length;
        public List<AvatarKeyframeContent> Keyframes = new List<AvatarKeyframeContent>();
    }

    /// <summary>
    /// Reads an avatar animation written as text: "name" and "length" (in seconds) lines, then one
    /// line per keyframe: time in seconds, bone number, and the bone's yaw, pitch and roll in degrees.
    /// Lines starting with # are comments.
    /// </summary>
    [ContentImporter(".anim", DisplayName = "Avatar Animation", DefaultProcessor = "PassThroughProcessor")]
    public class AvatarAnimationImporter : ContentImporter<AvatarAnimationContent>
    {
        public override AvatarAnimationContent Import(string filename, ContentImporterContext context)
        {
            AvatarAnimationContent animation = new AvatarAnimationContent();
            foreach (string line in File.ReadAllLines(filename))
            {
                // Null separators split on any whitespace, and RemoveEmptyEntries drops the gaps,
                // so "0.5   3 90 0 0" gives five words. A blank line gives none.
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                // Any line whose first word is not "name" or "length" is taken as a keyframe, so
                // it needs five words or indexing throws. Only the second word becomes the name.
                if (words[0] == "name")
                    animation.Name = words[1];
                else if (words[0] == "length")
                    animation.Length = TimeSpan.FromSeconds(Number(words[1]));
                else
                    animation.Keyframes.Add(new AvatarKeyframeContent
                    {
                        Time = TimeSpan.FromSeconds(Number(words[0])),
                        Bone = int.Parse(words[1], CultureInfo.InvariantCulture),
                        Transform = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Number(words[2])),
                            MathHelper.ToRadians(Number(words[3])), MathHelper.ToRadians(Number(words[4])))
                    });
            }
            return animation;
        }

        static float Number(string word)
        {
            // The invariant culture parses "0.5" the same way on every machine locale, and a parse
            // failure throws out of Import.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Writes the name, the length in ticks, then each keyframe's bone, time in ticks and transform.
    /// </summary>
    [ContentTypeWriter]
    public class AvatarAnimationWriter : ContentTypeWriter<AvatarAnimationContent>
    {
        protected override void Write(ContentWriter output, AvatarAnimationContent value)
        {
            output.Write(value.Name);
            output.Write(value.Length.Ticks);
            // The count comes before the keyframes so a reader knows how many to read. Keyframes
            // are kept in file order, not sorted by time.
            output.Write(value.Keyframes.Count);
            foreach (AvatarKeyframeContent keyframe in value.Keyframes)
            {
                output.Write(keyframe.Bone);
                output.Write(keyframe.Time.Ticks);
                output.Write(keyframe.Transform);
            }
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "CustomAvatarAnimation.CustomAvatarAnimationData, RENRERA";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "CustomAvatarAnimation.CustomAvatarAnimationDataReader, RENRERA";
        }
    }
}
