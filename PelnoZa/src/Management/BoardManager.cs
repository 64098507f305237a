/*
 * Fetches notice board data from the server through one lazily created instance. Each call builds
 * a request from RESTBoardAPI and runs it against the client for RESTBoardAPI.BASE. It then copies
 * the transport error into the shared static LastError and returns the unwrapped result field.
 * When nothing could be deserialized, it logs the raw body and returns null or 0 instead.
 */
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.Util;
using PelnoZa.VO;
using RestSharp;
using System.Collections.Generic;

namespace PelnoZa.Management
{
    public class BoardManager : RESTManager
    {
        /// <summary>
        /// Overwritten by every call, so it describes only the most recent request.
        /// </summary>
        public static string LastError;
        private static BoardManager boardManager;
        
        private static ILogger logger = new Logger(typeof(BoardManager));
        public static BoardManager Instance
        {
            get
            {
                if (boardManager == null)
                {
                    boardManager = new BoardManager();
                }
                return boardManager;
            }
        }

        public List<BoardVO> GetNoticeList(int startRowNum, int endRowNum)
        { 
            var request = RESTBoardAPI.GetNoticeList(startRowNum, endRowNum);
            var response = GetClient(RESTBoardAPI.BASE).Execute<BoardListJson>(request);
            LastError = response.ErrorMessage;
            // Data is null when the request failed or the body did not match BoardListJson, and
            // the body is logged for diagnosis.
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        public int GetNoticeListCount()
        {
            var request = RESTBoardAPI.GetNoticeListCount();
            var response = GetClient(RESTBoardAPI.BASE).Execute<IntResultJsonData>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                // A failed request yields 0, the same value an empty board gives.
                return 0;
            }
            return response.Data.result;
        }

        public BoardVO GetNotice(int nttId)
        {
            var request = RESTBoardAPI.GetNotice(nttId);
            var response = GetClient(RESTBoardAPI.BASE).Execute<BoardJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

    }
}
