/*
 * Stand-in for the CustomAvatarAnimation sample library that played animations made for the Xbox
 * avatars: the animation data that the content build writes (a name, a length and keyframes, each
 * setting one avatar bone's transform at one time), its content reader, and a player that steps
 * through the keyframes over the avatar's bones, looping when asked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }
        public TimeSpan Time { get; private set; }
        public Matrix Transform { get; private set; }
    }

    public class CustomAvatarAnimationData
    {
        public string Name { get; internal set; }
        public TimeSpan Length { get; internal set; }
        public List<Keyframe> Keyframes { get; internal set; }
    }

    /// <summary>
    /// Reads the name, the length in ticks, then each keyframe's bone, time in ticks and transform.
    /// </summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            CustomAvatarAnimationData data = new CustomAvatarAnimationData();
            data.Name = input.ReadString();
            data.Length = TimeSpan.FromTicks(input.ReadInt64());
            int count = input.ReadInt32();
            data.Keyframes = new List<Keyframe>(count);
            for (int i = 0; i < count; i++)
                data.Keyframes.Add(new Keyframe(input.ReadInt32(), TimeSpan.FromTicks(input.ReadInt64()), input.ReadMatrix()));
            return data;
        }
    }

    public class CustomAvatarAnimationPlayer
    {
        readonly TimeSpan length;
        readonly List<Keyframe> keyframes;
        readonly Matrix[] boneTransforms = new Matrix[AvatarRenderer.BoneCount];
        TimeSpan currentTime;
        int nextKeyframe;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, IList<Keyframe> keyframes)
        {
            this.length = length;
            this.keyframes = new List<Keyframe>(keyframes);
            this.keyframes.Sort((a, b) => a.Time.CompareTo(b.Time));
            BoneTransforms = new ReadOnlyCollection<Matrix>(boneTransforms);
            Restart();
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        /// <summary>
        /// Moves the clock on and applies every keyframe reached; past the end it starts again
        /// from the first keyframe when looping, or holds the last pose.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentTime += elapsedAnimationTime;
            if (currentTime >= length)
            {
                if (loop)
                {
                    currentTime = TimeSpan.FromTicks(currentTime.Ticks % length.Ticks);
                    Restart();
                }
                else
                {
                    currentTime = length;
                }
            }

            while (nextKeyframe < keyframes.Count && keyframes[nextKeyframe].Time <= currentTime)
            {
                boneTransforms[keyframes[nextKeyframe].Bone] = keyframes[nextKeyframe].Transform;
                nextKeyframe++;
            }
        }

        void Restart()
        {
            nextKeyframe = 0;
            for (int i = 0; i < boneTransforms.Length; i++)
                boneTransforms[i] = Matrix.Identity;
        }
    }
}
