/*
 * An immutable pairing of an image Uri with its type, which is equal to and hashed by both values
 * together.
 */
using System;

namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications
{
    public class NotificationImage
    {
        public NotificationImage(Uri uri, NotificationImageTypes imageType)
        {
            Uri = uri;
            ImageType = imageType;
        }

        public Uri Uri { get; }

        public NotificationImageTypes ImageType { get; }

        /// <summary>
        /// A null or non-image argument leaves otherImage null, so Uri.Equals receives null and the
        /// result is false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherImage = obj as NotificationImage;
            return Uri.Equals(otherImage?.Uri)
                   && ImageType == otherImage?.ImageType;
        }

        public override int GetHashCode()
        {
            return (Uri, ImageType).GetHashCode();
        }
    }
}
