/*
 * Builds the Sentry user attached to error reports from a player name and id, sending the id as a
 * string and the name as username.
 */
using UnityEngine;
using SharpRaven.Data;

namespace Renlato.LogHelpers
{
    class RenlatoUser : ISentryUserFactory
    {
        private string playerName;
        private long playerId;

        public RenlatoUser(string playerName, long playerId)
        {
            this.playerName = playerName;
            this.playerId = playerId;
        }

        public SentryUser Create()
        {
            return new SentryUser(playerName)
            {
                Id = playerId.ToString(),
                Username = playerName
            };
        }
    }
}
