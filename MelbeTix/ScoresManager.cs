namespace MelbeTix{
	using UnityEngine;
	using Jayrock.Json.Conversion;
	using Jayrock.Json;
	
	public class ScoresManager {
		//time span enumeration
		public enum TimeSpan : int{
			ALL_TIME = 0,
			WEEKLY = 1
		}
	
		public ScoresManager(){}
	
		public static WWW SaveScore(int score){
			return SaveScore(0, null, score, 0);
		}
		
		public static WWW SaveScore(int level, string mode, int score){
			return SaveScore(level, mode, score, 0);
		}
	
		//save a score
		public static WWW SaveScore(int level, string mode, int score, long gameRoomId){
			MuseRequest request = new MuseRequest("game/saveScore.do");
			request.AddField("score", score);
			// Level, mode and game room are optional; a level of zero or less, a null mode or a
			// room id of zero or less leaves the field out of the request.
			if(level > 0){
				request.AddField("level", level);
			}
			if(mode != null){
				request.AddField("mode", mode);
			}
			if(gameRoomId > 0){
				request.AddField("gameRoomId", gameRoomId.ToString());
			}
			return request.Send();
		}

		/// <summary>
		/// Returns 0 when the response is null or failed, so callers must treat 0 as "no score
		/// entry id".
		/// </summary>
		public static long SaveScoreHandler(MuseResponse response){
			if(response == null || !response.Success){
				return 0;
			}
			return response.GetResultAsLong();
		}

		public static void UpdateScore(long scoreEntryId, int score){
			MuseRequest request = new MuseRequest("game/updateScore.do");
			// The score entry id goes out under the "gamerId" field as its full decimal text.
			request.AddField("gamerId", scoreEntryId.ToString());
			request.AddField("score", score.ToString());
			request.Send();
		}

		public static void SetAchievement(string achievement){
			MuseRequest request = new MuseRequest("game/setAchievement.do");
			request.AddField("achievementName", achievement);
			request.Send();
		}
		
		public static WWW GetTopUsers(int records){
			return GetTopUsers(0, null, TimeSpan.ALL_TIME, records);
		}
	
		public static WWW GetTopUsers(int level, string mode, TimeSpan timeSpan, int records){
			//create request object
			MuseRequest request = new MuseRequest("game/getTopUsers.do");
			
			//add data
			if(level > 0){
				request.AddField("level", level);
			}
			
			if(mode != null){
				request.AddField("mode", mode);
			}
			// The server receives the enum name, "ALL_TIME" or "WEEKLY", not its number.
			request.AddField("timeSpan", timeSpan.ToString());
			request.AddField("records", records);
			
			//send request
			return request.Send();
		}
	
		/// <summary>
		/// Returns null on failure or a null response, and an empty array when the server sends no
		/// entries.
		/// </summary>
		public static MuseUser[] GetTopUsersHandler(MuseResponse response){
			if(response != null && response.Success){
				//get the result as an array of scores
				JsonArray ret = response.getResultAsArray();
				
				//the response array
				MuseUser[] users = new MuseUser[ret.Count];
				
				//process every score
				int i = 0;
				foreach(JsonObject obj in ret){
					//get the user
					MuseUser user = (MuseUser)JsonConvert.Import(typeof(MuseUser), ((object)obj["user"]).ToString());
					
					//set the score
					if(obj["score"] != null){
						user.Score = float.Parse(((object)obj["score"]).ToString());
					}
					
					//set the rank
					user.Rank = int.Parse(((object)obj["rank"]).ToString());
					
					//save
					users[i++] = user;
				}
			
				return users;
			}
			
			return null;
		}
	
		public static WWW GetUserRank(){
			return GetUserRank(0, null, TimeSpan.ALL_TIME);
		}
	
		public static WWW GetUserRank(int level, string mode, TimeSpan timeSpan){
			//create request object
			MuseRequest request = new MuseRequest("game/getUserRank.do");
			
			//add data
			if(level > 0){
				request.AddField("level", level);
			}
			
			if(mode != null){
				request.AddField("mode", mode);
			}
			request.AddField("timeSpan", timeSpan.ToString());
			
			//send request
			return request.Send();
		}
	
		// return an int array with [0]:rank, [1]:totalRank
		public static int[] GetUserRankHandler(MuseResponse response){
			if(response != null && response.Success){
				//get the result as an array
				JsonArray ret = response.getResultAsArray();
				
				//the response array
				int[] userRank = new int[2];

				// Expects at least two elements, [rank, total]; a shorter result array throws
				// instead of returning null.
				userRank[0] = int.Parse(((object)ret[0]).ToString());
				userRank[1] = int.Parse(((object)ret[1]).ToString());
			
				return userRank;
			}
			
			return null;
		}
		
		
	}
}
