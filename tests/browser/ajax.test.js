// The editor in an ASP.NET AJAX UpdatePanel and in the AJAX page's callback panel (stubs/), pages in tests/ajax.
const { describe, it, before, after } = require('node:test');
const assert = require('assert');
const fs = require('fs');
const os = require('os');
const path = require('path');
const { start, root } = require('./site');

describe('editor in AJAX panels', () => {
  let site;
  const dir = fs.mkdtempSync(path.join(os.tmpdir(), 'edajax'));
  before(async () => {
    fs.cpSync(path.join(root, 'web'), dir, { recursive: true });
    fs.cpSync(path.join(root, 'tests/ajax'), dir, { recursive: true });
    const bin = path.join(root, 'stubs/bin/Release/net48');
    for (const f of fs.readdirSync(bin).filter(f => f.endsWith('.dll'))) fs.copyFileSync(path.join(bin, f), path.join(dir, 'bin', f));
    site = await start(8204, dir, 'Update.aspx');
  });
  after(async () => { await site.stop(); fs.rmSync(dir, { recursive: true, force: true }); });

  async function open(page) {
    const p = await site.browser.newPage();
    p.errors = [];
    p.on('pageerror', e => p.errors.push(e.message));
    await p.goto(site.url + page);
    return p;
  }
  const started = p => p.waitForFunction(() => window.obj_ed1 && obj_ed1.isActivated && !HTMLEditor._CUROBJ_);
  const body = p => p.evaluate(() => obj_ed1.getDocument().body.innerHTML);
  async function submit(p) {
    await p.evaluate(() => { obj_ed1.getDocument().body.innerHTML = '<p>edited <b>x</b></p>'; });
    await Promise.all([p.waitForNavigation(), p.click('text=SUBMIT')]);
    assert.equal(await p.textContent('#posted'), '<p>edited <b>x</b></p>');
    await started(p);
    assert.deepEqual(p.errors, []);
  }

  it('UpdatePanel: starts again after a partial postback, keeps the edit and posts it', async () => {
    const p = await open('Update.aspx');
    await started(p);
    await p.evaluate(() => { window.o1 = obj_ed1; obj_ed1.getDocument().body.innerHTML = '<p>two</p>'; });
    await p.waitForFunction(() => window.obj_ed2 && obj_ed2.isActivated);
    await p.evaluate(() => { obj_ed2.getDocument().body.innerHTML = '<p>later</p>'; });
    await p.click('#partial');
    await p.waitForFunction(() => obj_ed1 != o1 && obj_ed1.isActivated);
    assert.equal(await body(p), '<p>two</p>');
    // With AjaxCurrentContent false, ed1 (in the panel) posts its edit; ed2 (outside it) its earlier content, on a partial postback only.
    assert.equal(await p.textContent('#outside'), '<p>earlier</p>');
    await p.evaluate(() => { window.o1 = obj_ed1; obj_ed2.AjaxCurrentContent = true; });
    await p.click('#partial');
    await p.waitForFunction(() => obj_ed1 != o1 && obj_ed1.isActivated);
    assert.equal(await p.textContent('#outside'), '<p>later</p>');
    await p.evaluate(() => { obj_ed2.AjaxCurrentContent = false; });
    await submit(p);
    assert.equal(await p.textContent('#outside'), '<p>later</p>');
  });

  it('callback panel OnCallback: the first request brings only script and styles, the callback the editor', async () => {
    const p = await open('Callback.aspx');
    assert.deepEqual(await p.evaluate(() => [typeof HTMLEditor, document.querySelectorAll('link').length, !document.getElementById('ed1_main')]), ['function', 2, true]);
    await p.evaluate(() => ajaxCallback('cp'));
    await started(p);
    assert.equal(await body(p), '<p>one</p>');
    await submit(p);
  });

  it('callback panel with the ordinary render method, or a panel class derived from it: renders and starts at once', async () => {
    const p = await open('Ordinary.aspx');
    await started(p);
    assert.equal(await body(p), '<p>one</p>');
    assert.deepEqual(p.errors, []);
    const derived = await open('Derived.aspx');
    await started(derived);
    assert.deepEqual(derived.errors, []);
  });
});
