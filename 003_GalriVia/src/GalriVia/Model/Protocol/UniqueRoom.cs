/*
 * Keys a room by its platform text and room name. Equals and GetHashCode both join the two as
 * PlatformId|RoomName, so equal rooms hash alike. string.Format writes null as empty, which makes
 * a null PlatformId equal to an empty one. Both properties are settable, so changing a room
 * already used as a key changes its hash.
 */
namespace GalriVia.Model.Protocol
{
    public class UniqueRoom
    {
        public UniqueRoom()
        {

        }

        public UniqueRoom(string platformId, string roomName)
        {
            this.PlatformId = platformId;
            this.RoomName = roomName;
        }

        public string PlatformId { get; set; }

        public string RoomName { get; set; }

        /// <summary>
        /// Two rooms are equal when the combined texts that GetHashCode hashes match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            UniqueRoom room = obj as UniqueRoom;
            return string.Format("{0}|{1}", room.PlatformId, room.RoomName) == string.Format("{0}|{1}", this.PlatformId, this.RoomName);
        }

        public override int GetHashCode()
        {
            return string.Format("{0}|{1}", this.PlatformId, this.RoomName).GetHashCode();
        }
    }
}
