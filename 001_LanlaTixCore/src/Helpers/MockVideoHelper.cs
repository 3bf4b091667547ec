/*
 * Supplies an in-memory list of sample UIVideo items for screens that need video data. GetVideos
 * builds the list once and keeps it in a static field, and GetVideo searches that kept list.
 * GenerateFakeVideos builds fresh objects on every call. It first gives each entry a level, title
 * and thumbnail, then a shared video address and a description assembled from those values.
 */
using LanlaTix.Core.UIModels;
using System.Collections.Generic;
using System.Linq;

namespace LanlaTix.Core.Helpers
{
    public static class MockVideoHelper
    {
        /// <summary>
        /// Stays null until GetVideos first runs. GetVideo reads it without building it, so
        /// GetVideos has to run before any lookup.
        /// </summary>
        static List<UIVideo> _videoFakeList;

        /// <summary>
        /// The first call generates the list and later calls return that same instance. Changes
        /// that callers make to it therefore persist for the life of the process.
        /// </summary>
        public static List<UIVideo> GetVideos()
        {
            if (_videoFakeList == null)
            {
                _videoFakeList = GenerateFakeVideos();
            }
            return _videoFakeList;
        }

        public static UIVideo GetVideo(string videoId)
        {
            // Matches Id with Equals, so the lookup is case-sensitive. FirstOrDefault returns null
            // when no entry matches.
            return _videoFakeList.Where(v => v.Id.Equals(videoId)).FirstOrDefault();
        }

        /// <summary>
        /// Public and uncached: unlike GetVideos, each call returns new objects.
        /// </summary>
        public static List<UIVideo> GenerateFakeVideos()
        {
            var fakeList = new List<UIVideo>();

            fakeList.Add(new UIVideo { Level = DifficultyLevel.VeryBeginner, Title = "Notice d'utilisation", ThumnailImage = "http://www.ball-training.example/assets/img/produits/fr/1/photo-1-1.jpg" });
            fakeList.Add(new UIVideo { Level = DifficultyLevel.Level1 , Title = "Le quotidien", ThumnailImage = "http://www.lequotidien.lu/wp-content/uploads/2015/10/a-l-entrainement-ce-mardi-photo-pascal-brocard-1444746073-300x160.jpg" });
            fakeList.Add(new UIVideo { Level = DifficultyLevel.Level2, Title = "Balancer le ballon autour de soi", ThumnailImage = "http://www.ball-training.example/assets/img/produits/fr/1/photo-1-1.jpg" });
            fakeList.Add(new UIVideo { Level = DifficultyLevel.Level3, Title = "Contrôler sa synchronisation", ThumnailImage = "http://articles-foot.com/wp-content/uploads/2016/07/57818d7b65afa.jpg" });
            fakeList.Add(new UIVideo { Level = DifficultyLevel.Level4, Title = "Contrôler sa synchronisation en équipe", ThumnailImage = "http://ww2.baguete.com.br/admin//cache/image/noticias/2014/07/1404830091_lanlatix2.jpg?w=300" });
            fakeList.Add(new UIVideo { Level = DifficultyLevel.Level5, Title = "Garder l'équilibre contre vents et marrés", ThumnailImage = "http://scontent.cdninstagram.com/t51.2885-15/s480x480/e35/13732150_1723836524534239_1633460485_n.jpg?ig_cache_key=MTMwMjI5MjIwMDk4NjI5OTc2Nw%3D%3D.2" });
            fakeList.Add(new UIVideo { Level = DifficultyLevel.Level1, Title = "Opinions et témoignage par Wesley Sneijder", ThumnailImage = "http://www.ball-training.example/assets/img/temoignages/fr/wesley-sneijder-5.jpg" });

            foreach (var uiVideo in fakeList)
            {
                uiVideo.VideoUrl = "https://ia800201.us.archive.org/22/items/ksnn_compilation_master_the_internet/ksnn_compilation_master_the_internet_512kb.mp4";
                // VideoUrl is assigned on the line above because the description embeds it. The
                // description is the title, thumbnail address and video address, each followed by
                // a blank line, then closing filler text.
                uiVideo.Description = uiVideo.Title + "\n\n" + uiVideo.ThumnailImage + "\n\n" + uiVideo.VideoUrl + "\n\nBla bla bla , fin de la description bla bla bla";
            }

            return fakeList;
        }
    }
}
