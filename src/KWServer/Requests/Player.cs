/*
 * A server document that reads only objectID and version.
 */
using System;

namespace KWServer.Requests
{
    [Serializable]
    public class Player : ServerObjectDocument
    {
    }
}
