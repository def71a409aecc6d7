// Dialogs: insert/edit through the popup pages and modules, spell check, a site's own popup page (testPopupPath).
const { test, before, after } = require('node:test');
const assert = require('assert');
const fs = require('fs'), os = require('os'), path = require('path');
const { start, root } = require('./site');
let s, page, d;
const dlg = () => page.frameLocator('body>div[style*="z-index"] iframe').last();
const html = () => page.evaluate(() => obj_editor.getDocument().body.innerHTML);
const alert = () => page.waitForEvent('dialog').then(d => (d.dismiss(), d.message()));
async function open(p) {
  await page.goto(s.url + p);
  await page.waitForFunction(() => window.obj_editor && obj_editor.isActivated);
}
const endOfParagraph = () => page.evaluate(() => { const t = obj_editor.getDocument().querySelector('p').lastChild, r = t.ownerDocument.createRange(); r.setStart(t, t.length); obj_editor._select(r); });
async function run(title, fields, pick) {
  await page.click(`[title="${title}"]`);
  for (const k in fields) await dlg().locator('#' + k).fill(fields[k]);
  if (pick) await dlg().locator(pick).click();
  await dlg().locator('#ok').click();
}

before(async () => {
  d = fs.mkdtempSync(path.join(os.tmpdir(), 'dlg-'));
  fs.cpSync(path.join(root, 'web'), d, { recursive: true });
  fs.mkdirSync(d + '/alt');
  fs.writeFileSync(d + '/alt/__table.aspx', '<%@ Page Language="C#" %>' +
    fs.readFileSync(path.join(root, 'src/Resources/html/__table.html'), 'utf8').replace('<table>', '<p id="mine">site page</p><table>'));
  fs.writeFileSync(d + '/T.aspx', '<%@ Page Language="C#" %><%@ Register TagPrefix="ed" Namespace="DrameTec.Editor" Assembly="DrameTec.Editor" %>' +
    '<form runat="server"><ed:Editor ID="editor" runat="server" ScriptFolder="alt"><EnabledUrlProperties Target="false" /></ed:Editor></form>');
  s = await start(8202, d);
  page = await s.browser.newPage();
});
after(async () => { await s.stop(); fs.rmSync(d, { recursive: true }); });

test('insert a link, a 2x3 table (then edit a cell), an image, a character, an icon and plain text; disabled fields are not offered', async () => {
  await open('Default.aspx');
  await page.evaluate(() => { const d = obj_editor.getDocument(), r = d.createRange(); r.selectNodeContents(d.querySelector('b')); obj_editor._select(r); });
  await run('Create Link', { url: 'example.com', tooltip: 'Ex' });
  await endOfParagraph();
  await run('Insert a Table', { rows: '2', cols: '3' });
  const p = await page.evaluate(() => { const a = obj_editor._iframe.getBoundingClientRect(), b = obj_editor.getDocument().querySelector('td').getBoundingClientRect(); return [a.left + b.left + 4, a.top + b.top + 4]; });
  await page.mouse.click(p[0], p[1], { button: 'right' });
  await page.click('text=Cell Properties');
  await dlg().locator('#width').fill('50');
  await dlg().locator('#ok').click();
  await run('Insert Image', { src: '/i.gif', alt: 'pic' });
  await run('Insert a special character', {}, '#chars span >> nth=8');
  await run('Insert Icon', {}, '#icons span >> nth=0');
  await endOfParagraph();
  await run('Paste Plain Text', { text: 'one\ntwo' });
  const h = await html();
  assert.match(h, /<a href="http:\/\/example\.com" title="Ex">world<\/a><\/b>!one<br>two<\/p><table/);
  assert.doesNotMatch(h, /<p><\/p>/);
  assert.deepEqual(await page.evaluate(() => { const t = obj_editor.getDocument().querySelector('table'); return [t.rows.length, t.rows[1].cells.length, t.rows[0].cells[0].style.width]; }), [2, 3, '50px']);
  assert.match(h, /<img src="\/i\.gif" alt="pic">©<img src="\/ed_icons\/\w+\/\w+\.gif">/);
  await open('T.aspx');
  await page.click('[title="Create Link"]');
  await dlg().locator('#url').waitFor();
  assert.equal(await dlg().locator('#target').isVisible(), false);
});

test('spell check: suggestions, Change fixes a word, Add to dictionary makes the next check pass', async () => {
  await open('Default.aspx');
  await page.evaluate(() => { obj_editor.getDocument().body.innerHTML = '<p>Ths is a tst</p>'; });
  await page.click('[title="Spell checker"]');
  await dlg().locator('#bad', { hasText: 'Ths' }).waitFor();
  assert.ok((await dlg().locator('#sugg option').allTextContents()).some(t => /^this /i.test(t)));
  await dlg().locator('#sugg').selectOption('This');
  await dlg().locator('#change').click();
  await dlg().locator('#bad', { hasText: 'tst' }).waitFor();
  let a = alert();
  await dlg().locator('#add').click();
  assert.equal(await a, 'The spell check is complete.');
  await dlg().locator('#cancel').click();
  assert.match(await html(), /<p>This is a tst<\/p>/);
  a = alert();
  await page.click('[title="Spell checker"]');
  assert.equal(await a, 'No misspelt words were found.');
});

test("a site's <ScriptFolder>/__table.aspx replaces the embedded table page", async () => {
  await open('T.aspx');
  await page.click('[title="Insert a Table"]');
  assert.equal(await dlg().locator('#mine').textContent(), 'site page');
  await dlg().locator('#rows').fill('1');
  await dlg().locator('#cols').fill('1');
  await dlg().locator('#ok').click();
  assert.match(await html(), /<table[^>]*><tbody><tr><td>&nbsp;<\/td><\/tr><\/tbody><\/table>/);
});
