// コミュニティ最新書き込み: community topics with new posts.
class communitybbs {
	GetTourPages() {
		return ['new_bbs.pl'];
	}

	Check(url, html) {
		return ParseUtil.ListItems(html).map(function (item) {
			var title = ParseUtil.SplitCount(item.text);
			var page = cache.GetCommunityBBS(ParseUtil.Query(item.url, 'id'));
			page.Url = item.url;
			page.Name = title.text;
			page.CommunityName = item.note;
			page.CommunityID = ParseUtil.Query(item.url, 'comm_id');
			page.CommentCount = title.count;
			return page;
		});
	}

	IsSameObject(a, b) {
		return ParseUtil.SamePage(a, b, 'CommunityBBS');
	}
}
