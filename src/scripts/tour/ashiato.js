// ‚ ‚µ‚ ‚Æ: visitors to one's page.
class ashiato {
	GetTourPages() {
		return ['show_log.pl'];
	}

	Check(url, html) {
		var O = ParseUtil.Objects;
		return ParseUtil.ListItems(html).map(function (item) {
			var visit = new O.Ashiato(ParseUtil.Query(item.url, 'id'));
			visit.Name = item.text;
			visit.Url = item.url;
			visit.Time = item.time;
			return visit;
		});
	}

	IsSameObject(a, b) {
		return b != null && b.GetType().Name == 'Ashiato' && a.ID == b.ID && a.Time == b.Time;
	}
}
