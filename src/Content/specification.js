// The calls of the specification pages (Admin/SpecificationManager): load a partial into an element, or post and show the answer's message.
var spec = '/Admin/SpecificationManager/';
function load(id, url) { fetch(spec + url).then(function (r) { return r.text(); }).then(function (t) { document.getElementById(id).innerHTML = t; }); }
function send(action, data, reload) {
    fetch(spec + action, { method: 'POST', body: new URLSearchParams(data) }).then(function (r) { return r.json(); })
        .then(function (j) { alert(j.message); if (j.status && reload !== false) location.reload(); });
}
