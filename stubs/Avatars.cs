/*
 * Stand-in for the Xbox 360 avatar system of XNA's GamerServices: avatar descriptions, the avatar
 * renderer and its preset animations. The renderer is the console's own and cannot be had here, so
 * this is a plain stand-in: a description is a handful of bytes, the renderer draws nothing, and
 * its skeleton of BoneCount bones has an identity bind pose in which every bone's parent comes
 * before it, so that bone lists can be walked from the root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        static readonly Random random = new Random();

        public AvatarDescription(byte[] description)
        {
            Description = description;
        }

        public byte[] Description { get; private set; }

        public bool IsValid
        {
            get { return Description != null && Description.Length > 0; }
        }

        public static AvatarDescription CreateRandom()
        {
            byte[] description = new byte[16];
            random.NextBytes(description);
            return new AvatarDescription(description);
        }
    }

    public enum AvatarAnimationPreset
    {
        Idle
    }

    public struct AvatarExpression
    {
    }

    public class AvatarAnimation
    {
        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            BoneTransforms = new ReadOnlyCollection<Matrix>(AvatarRenderer.IdentityBones());
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
        }
    }

    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            int[] parents = new int[BoneCount];
            for (int i = 0; i < BoneCount; i++)
                parents[i] = i == 0 ? -1 : (i - 1) / 2;
            ParentBones = new ReadOnlyCollection<int>(parents);
            BindPose = new ReadOnlyCollection<Matrix>(IdentityBones());
        }

        public bool IsLoaded
        {
            get { return true; }
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public ReadOnlyCollection<Matrix> BindPose { get; private set; }
        public ReadOnlyCollection<int> ParentBones { get; private set; }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
        }

        internal static Matrix[] IdentityBones()
        {
            Matrix[] bones = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++)
                bones[i] = Matrix.Identity;
            return bones;
        }
    }
}
